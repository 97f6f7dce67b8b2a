using UnityEngine;

namespace MideRel.Coroutines.Yields.ConcereteYields
{
	/// <summary>
	/// Waits the given seconds of game time, counted from the first frame it is waited on.
	/// </summary>
	public class WaitForTime : JBYieldInstruction
	{
		private readonly float _seconds;
		private float _endTime = -1f;

		public WaitForTime(float seconds)
		{
			_seconds = seconds;
		}

		protected override bool KeepWaiting()
		{
			if (_endTime < 0f)
			{
				_endTime = Time.time + _seconds;
			}
			return Time.time < _endTime;
		}
	}
}
