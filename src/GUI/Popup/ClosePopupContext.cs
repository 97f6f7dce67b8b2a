/*
 * Popup context whose ClosedPromise, created unresolved with the context, is what the code that
 * opened the popup waits on.
 */
using RSG;

namespace BoardKings.GUI.Popup
{
	public class ClosePopupContext
	{
		public ClosePopupContext()
		{
			ClosedPromise = new Promise();
		}

		public IPromise ClosedPromise { get; private set; } 
	}
}
