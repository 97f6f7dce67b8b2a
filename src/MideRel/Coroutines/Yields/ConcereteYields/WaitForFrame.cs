namespace MideRel.Coroutines.Yields.ConcereteYields
{
	/// <summary>
	/// Waits until the next frame.
	/// </summary>
	public class WaitForFrame : WaitForFrameCount
	{
		public WaitForFrame() : base(1)
		{
		}
	}
}
