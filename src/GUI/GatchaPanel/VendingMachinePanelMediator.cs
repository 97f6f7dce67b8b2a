/*
 * Drives the vending machine panel through its show and hide cycle. When the machine is about to
 * show, it pushes an invisible engage-button state. Once fully shown, it switches music, registers
 * a back handler, shows the panel and enables the exit button; once fully hidden, it reverses
 * these steps and pops the same state object it pushed. While a box-opening animation plays, the
 * back handler and exit button are both off, so the player cannot leave mid-animation. Leaving by
 * exit button or back key both dispatch HideGatchaSignal.
 */
using BoardKings.Audio.SFX;
using BoardKings.EngageButton;
using BoardKings.Gatcha;
using BoardKings.Gatcha.Signals;
using BoardKings.GUI.MainPanel.Signals;
using BoardKings.Back;
using BoardKings.MiniGames.EngageButton;
using BoardKings.Music;
using BoardKings.Music.Signals;
using BoardKings.Utils;
using BoardKings.Utils.StrangeIOC;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;

namespace BoardKings.GUI.GatchaPanel
{
	public class VendingMachinePanelMediator : BaseMediator<VendingMachinePanelView>
	{
		[Inject]
		public IEngageButtonService EngageButtonService { get; private set; }
		
		[Inject]
		public IBackManager BackManager { get; private set; }

		[Inject]
		public ChangeMusicSignal ChangeMusicSignal { get; private set; }

		/// <summary>
		/// Remembers the state pushed on show so the same instance can be popped on hide; null
		/// means nothing is waiting to be popped.
		/// </summary>
		private IEngageButtonState _engageButtonHiddenState;

		public override void OnRegister()
		{
			base.OnRegister();

			AddListener(MediatedView.GoBackToBoardClicked, OnGoBackToBoard);
			
			AddListener<ShowGatchaSignal, OpenVendingMachineSourceType>(OnGatchaWillShow);
			
			AddListener<GatchaFullyShownSignal>(OnGatchaShown);
			AddListener<GatchaFullyHiddenSignal, bool>(OnGatchaHidden);

			AddListener<OpenBoxAnimationStartedSignal>(OnOpenBoxAnimationStarted);
			AddListener<OpenBoxAnimationFinishedSignal>(OnOpenBoxAnimationFinished);
		}
		
		private void OnOpenBoxAnimationStarted()
		{
			SetBackButtonRegistertion(false);
			MediatedView.SetVendingMachineExitState(false);
		}
		
		private void OnOpenBoxAnimationFinished()
		{
			SetBackButtonRegistertion(true);
			MediatedView.SetVendingMachineExitState(true);
		}

		private void OnGatchaShown()
		{
			ChangeMusicSignal.Dispatch(MusicType.Gatcha, 0f);
			
			SetViewState(true);
		}

		private void OnGatchaWillShow(OpenVendingMachineSourceType openVendingMachineSourceType)
		{
			_engageButtonHiddenState = new InvisibleEngageButtonState();
			EngageButtonService.EngageButtonPushStateSignal.Dispatch(_engageButtonHiddenState);
		}

		private void OnGoBackToBoard()
		{
			GetSignal<HideGatchaSignal>().Dispatch();
		}

		private void OnGatchaHidden(bool wasPurchaseMade)
		{
			ChangeMusicSignal.Dispatch(MusicType.Local, 0f);
			
			SetViewState(false);

			// Skips the pop when no state was pushed. Clearing the field afterwards keeps a
			// repeated hidden signal from popping twice.
			if (_engageButtonHiddenState != null)
			{
				EngageButtonService.EngageButtonPopStateSignal.Dispatch(_engageButtonHiddenState);
				_engageButtonHiddenState = null;
			}
		}

		private void SetViewState(bool state)
		{
			SetBackButtonRegistertion(state);

			MediatedView.ShowHidePanel(state);
			MediatedView.SetVendingMachineExitState(state);
		}
		
		private void SetBackButtonRegistertion(bool state)
		{
			if (state)
			{
				// The view is the registration key, so UnregisterBack with the same view removes
				// this handler.
				BackManager.RegisterBack(MediatedView, () => { GetSignal<HideGatchaSignal>().Dispatch(); });
			}
			else
			{
				BackManager.UnregisterBack(MediatedView);
			}
		}
	}
}
