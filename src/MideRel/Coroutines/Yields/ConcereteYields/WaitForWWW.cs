using UnityEngine;

namespace MideRel.Coroutines.Yields.ConcereteYields
{
	/// <summary>
	/// Waits until the download is done or has an error, or until timeoutSeconds of unscaled time
	/// pass (DidTimeout); a timeout of zero or less waits without limit.
	/// </summary>
	public class WaitForWWW : JBYieldInstruction
	{
		private readonly WWW _www;
		private readonly float _timeoutSeconds;
		private float _endTime = -1f;

		public WaitForWWW(WWW www, float timeoutSeconds = 0f)
		{
			_www = www;
			_timeoutSeconds = timeoutSeconds;
		}

		public bool DidTimeout { get; private set; }

		protected override bool KeepWaiting()
		{
			if (_www == null || _www.isDone || !string.IsNullOrEmpty(_www.error))
			{
				return false;
			}
			if (_endTime < 0f)
			{
				_endTime = Time.unscaledTime + _timeoutSeconds;
			}
			if (_timeoutSeconds > 0f && Time.unscaledTime >= _endTime)
			{
				DidTimeout = true;
				return false;
			}
			return true;
		}
	}
}
