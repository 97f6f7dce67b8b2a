/*
 * Admin view with three debug actions: flipping the crash panel, creating or destroying an FPS
 * counter object, and asking for the debug console. The last one only dispatches
 * ToggleDebugConsole, which AdminMiscPanelMediator handles.
 */
using UnityEngine;
using strange.extensions.signal.impl;
using BoardKings.GUI.AdminPanel.Signals;

namespace BoardKings.GUI.AdminPanel {
	/// <summary>
	/// Crash panel.
	/// </summary>
	public class AdminMiscPanelView : strange.extensions.mediation.impl.View {

        #region Inspector

        [SerializeField] private GameObject _crashPanel;

		#endregion

		#region Signals

		public readonly Signal ToggleDebugConsole = new Signal();
		#endregion

		#region Methods

		public void ToggleCrashPanel() {
			// Flips the panel based on its own active state. _crashPanel must be assigned in the
			// inspector.
			_crashPanel.SetActive(!_crashPanel.activeSelf);
		}

		private GameObject _fpsCounter;
		/// <summary>
		/// Each press alternates between creating a new root GameObject that carries FPSDisplay and
		/// destroying it. Unity's overloaded null check also counts the object as gone if it was
		/// destroyed elsewhere.
		/// </summary>
		public void PressedFPS() {
			if(_fpsCounter == null)
			{
				_fpsCounter = new GameObject();
				_fpsCounter.AddComponent<FPSDisplay>();
			}
			else
			{
				Destroy(_fpsCounter);
				_fpsCounter = null;
			}
		}

		public void ToggleDebugConsoleClicked() {
			ToggleDebugConsole.Dispatch();
		}
        #endregion
	}
}
