/*
 * Connects the misc admin panel's debug-console button to the display manager. Each
 * ToggleDebugConsole dispatch borrows the IDebugConsoleDisplayer and flips its visibility. The
 * class implements IDisplayBorrower so it can pass itself as the borrower.
 */
using BoardKings.GUI.AdminPanel.Signals;
using BoardKings.Utils.StrangeIOC;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.AdminPanel {
	/// <summary>
	/// Admin panel mediator.
	/// </summary>
	public class AdminMiscPanelMediator : BaseMediator<AdminMiscPanelView>, Game.DisplayManager.IDisplayBorrower
    {
		[Inject]
		public Game.DisplayManager.IDisplayManager DisplayManager { get; private set; }

		public override void OnRegister() {
			base.OnRegister();
			MediatedView.ToggleDebugConsole.AddListener(OnToggleDebugConsole);
		}

		public override void OnRemove() {
			base.OnRemove();
			MediatedView.ToggleDebugConsole.RemoveListener(OnToggleDebugConsole);
		}

		private void OnToggleDebugConsole() {
			// The mediator passes itself as the borrower, and the lambda is the action applied to
			// the displayer it gets.
			DisplayManager.UseDisplayer<IDebugConsoleDisplayer>(this, displayer => displayer.ToggleVisibility());
		}
	}
}
