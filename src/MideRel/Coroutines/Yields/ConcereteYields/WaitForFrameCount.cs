namespace MideRel.Coroutines.Yields.ConcereteYields
{
	/// <summary>
	/// Waits the given number of frames.
	/// </summary>
	public class WaitForFrameCount : JBYieldInstruction
	{
		private int _framesLeft;

		public WaitForFrameCount(int frames)
		{
			_framesLeft = frames;
		}

		protected override bool KeepWaiting()
		{
			return _framesLeft-- > 0;
		}
	}
}
