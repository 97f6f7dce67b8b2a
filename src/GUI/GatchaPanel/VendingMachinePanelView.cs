/*
 * Shows or hides the vending machine panel and gates its exit button. The exit flag and the
 * animator's "Enabled" bool are set together, and a click while the flag is off does nothing. A
 * valid click dispatches GoBackToBoardClicked and immediately disables the exit. Repeated taps
 * cannot send a second request until the mediator re-enables it.
 */
using BoardKings.Music;
using BoardKings.Utils;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.GUI.GatchaPanel
{
	public class VendingMachinePanelView : View
	{
		/// <summary>
		/// The parameter name is hashed once, so SetBool calls do not rehash the string each time.
		/// </summary>
		private static readonly int _vendingMachineExitEnableState = Animator.StringToHash("Enabled");
		
		[SerializeField]
		private Animator _vendingMachineExitButtonAnimator;

		private bool _exitEnabled = true;

		public readonly Signal GoBackToBoardClicked = new Signal();

		public void OnGoToBoardClicked()
		{
			if ( ! _exitEnabled)
			{
				return;
			}

			GoBackToBoardClicked.Dispatch();
			SetVendingMachineExitState(false);
		}

		public void ShowHidePanel(bool show)
		{
			gameObject.SetActive(show);
		}
		
		public void SetVendingMachineExitState(bool enable)
		{
			_exitEnabled = enable;
			
			if (enable)
			{
				_vendingMachineExitButtonAnimator.SetBool(_vendingMachineExitEnableState, enable);
			}
			else
			{
				_vendingMachineExitButtonAnimator.SetBool(_vendingMachineExitEnableState, enable);
			}
		}
	}
}
