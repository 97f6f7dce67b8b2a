/*
 * Shows the completed-set popup for a newly received dice. If the player taps Use, the dice
 * becomes the new appearance before the popup reports closed. ShowCompleteSet resets per-showing
 * state, loads the dice sprite and plays the popup. After the open animation, the popup hides
 * itself after an idle period unless it was already closed. When the hide animation ends, a
 * skipped dice closes at once. A used dice waits a short delay, then either closes if the
 * appearance change has finished, or shows a transparent overlay that the change's completion
 * removes before closing. Dice analytics are recorded in both cases, including whether the dice
 * was used.
 */
using BoardKings.Analytics;
using BoardKings.Game.Communication;
using BoardKings.Game.DisplayManager;
using BoardKings.GUI.InventoryPanel.Signals;
using BoardKings.GUI.Overlay;
using BoardKings.GUI.OverlayPopup;
using BoardKings.Gatcha;
using BoardKings.Inventory;
using BoardKings.Player;
using BoardKings.Themes;
using BoardKings.Themes.Signals;
using BoardKings.Utils.DelayDispatch;
using MideRel.Configuration.Interfaces;

namespace BoardKings.GUI.InventoryPanel
{
	public class CompleteSetOverlayMediator : BaseOverlayPopupMediator<CompleteSetOverlayView>, IDisplayBorrower
	{
		const float IDLE_TIME_FOR_DICE_COMPLETE_SET = 3f;
		const float DELAY_BEFORE_APPEARENCE_CHANGE = 0.6f;

		[Inject]
		public IDelayedDispatcher DelayedDispatcher { get; private set; }

		[Inject]
		public IInventoryModel InventoryModel { get; private set; }

		[Inject]
		public IGameServerMediatorService GameServerMediatorService { get; private set; }
		
		[Inject]
		public IPlayerModel PlayerModel { get; private set; }
		
		[Inject]
		public IOverlayManager OverlayManager { get; private set; }

		[Inject]
		public IDisplayManager DisplayManager { get; private set; }

		[Inject]
		public IVendingMachineModel VendingMachineModel { get; private set; }

		[Inject]
		public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

		[Inject]
		public IThemeAssetsLoader ThemeAssetsLoader { get; private set; }

		[Inject]
		public IConfigurationManager ConfigurationManager { get; private set; }

		[Inject]
		public PlayerCompletedSetSignal ShowCompleteSetSignal { get; set; }

		[Inject]
		public CompleteSetClosedSignal CompleteSetClosedSignal { get; set; }

		[Inject]
		public ResponseChangeAppearanceSuccessSignal ResponseChangeAppearanceSuccessSignal { get; private set; }

		/// <summary>
		/// True from show until the hide animation ends, so the idle timer's HideCompleteSet does
		/// nothing if the popup already closed.
		/// </summary>
		private bool _isPlaying;
		private int _receivedDiceId;
		private bool _useDice;
		private bool _changeAppearanceDone;
		/// <summary>
		/// Non-null only while the waiting overlay is up. The appearance-change callback uses it to
		/// decide whether it must remove the overlay and close.
		/// </summary>
		private string _overlayToken;

		public override void OnRegister()
		{
			base.OnRegister();

			ShowCompleteSetSignal.AddListener(ShowCompleteSet);
			MediatedView.OnUseDiceClicked.AddListener(OnUseDiceClick);
		}

		public override void OnRemove()
		{
			base.OnRemove();

			ShowCompleteSetSignal.RemoveListener(ShowCompleteSet);
			MediatedView.OnUseDiceClicked.RemoveListener(OnUseDiceClick);
		}

		public virtual void ShowCompleteSet(int receivedDiceId)
		{
			_overlayToken = null;
			_useDice = false;
			_changeAppearanceDone = false;

			_receivedDiceId = receivedDiceId;
			_isPlaying = true;
			MediatedView.DiceSprite.sprite = ThemeAssetsLoader.LoadFlatDice(receivedDiceId);
			MediatedView.Play();

			// Both listeners are one-shot and added per showing, so each ShowCompleteSet gets its
			// own callbacks.
			MediatedView.OpenCompletSetAnimationComplete.AddOnce(OnOpenCompletSetAnimationComplete);
			MediatedView.HideAnimationCompletedSignal.AddOnce(() =>
			{
				_isPlaying = false;
				if (_useDice)
				{
					DelayedDispatcher.Dispatch(ShowOverlayUntilChangeAppearanceDone, DELAY_BEFORE_APPEARENCE_CHANGE);
				}
				else
				{
					OnCompleteSetDone();
				}

				VendingMachineModel.HandleAddDiceAnalytics( _receivedDiceId, true, _useDice);
			});
		}

		/// <summary>
		/// The view starts hiding right after dispatching this click, so the hide callback sees
		/// _useDice already set.
		/// </summary>
		public void OnUseDiceClick()
		{
			_useDice = true;
			
			var data = new ChangeAppearanceData
			{
				AvatarId = null,
				BoardThemeId = null,
				DiceId = _receivedDiceId
			};
			InventoryModel.ChangeAppearence(data, ChangeAppearanceSourceType.DiceUnlock)
				.Finally(() =>
				{
					_changeAppearanceDone = true;
					if (_overlayToken != null)
					{
						OverlayManager.Hide(_overlayToken);
						OnCompleteSetDone();
					}
				});
		}

		private void OnCompleteSetDone()
		{
			CompleteSetClosedSignal.Dispatch();
		}

		private void OnOpenCompletSetAnimationComplete()
		{
			DelayedDispatcher.Dispatch(HideCompleteSet, IDLE_TIME_FOR_DICE_COMPLETE_SET);
		}

		private void HideCompleteSet()
		{
			if (_isPlaying)
			{
				MediatedView.Hide();
			}
		}

		/// <summary>
		/// Example: if the change finishes before the DELAY_BEFORE_APPEARENCE_CHANGE check, the
		/// flag is set and the popup closes with no overlay. If it finishes later, the overlay is
		/// shown here, and the Finally callback hides it and closes.
		/// </summary>
		void ShowOverlayUntilChangeAppearanceDone()
		{
			if (!_changeAppearanceDone)
			{
				OverlayManager.Show(OverlayType.Transparent, out _overlayToken);
			}
			else
			{
				OnCompleteSetDone();
			}
		}
	}
}
