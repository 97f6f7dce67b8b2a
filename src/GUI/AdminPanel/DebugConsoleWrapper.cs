/*
 * Declares a displayer that can flip its visibility and adapts a DebugConsoleCanvas to it by
 * toggling the canvas GameObject's active state. AdminMiscPanelMediator borrows this displayer
 * through the display manager.
 */
using BoardKings.Game.DisplayManager;
using BoardKings.Utils;
using BoardKings.Utils.DebugConsole;

namespace BoardKings.GUI.AdminPanel {
	public interface IDebugConsoleDisplayer : IDisplayer 
    {
		void ToggleVisibility();
	}

	public class DebugConsoleWrapper : IDebugConsoleDisplayer
    {
        readonly DebugConsoleCanvas _wrappedConsole;

        public DebugConsoleWrapper(DebugConsoleCanvas target) {
			_wrappedConsole = target;
		}

        public void ToggleVisibility() {
			// Unity's overloaded null check also treats a destroyed canvas as missing, so the
			// toggle then does nothing.
			if(_wrappedConsole == null) {
				return;
			}

			_wrappedConsole.gameObject.SafeSetActive( !_wrappedConsole.gameObject.activeSelf );
		}
	}
}
