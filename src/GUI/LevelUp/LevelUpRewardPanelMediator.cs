/*
 * Mediates the level-up reward panel between the view, the server and the game. On open, a context
 * holding one or two perks switches the music and hides the engage button by pushing an invisible
 * state. It then hands the view wrapped perk data with capacity numbers and starts the panel after
 * the town hall entering sequence. When a perk is picked, the buy token goes to the server once,
 * the view closes, and either a selection context is dispatched or the callback promise is
 * resolved. The stored signal context links opening to selection, and _isSelecting blocks repeat
 * picks until the callback promise settles.
 */
using System.Collections.Generic;
using System.Linq;
using BoardKings.Audio;
using BoardKings.Audio.SFX;
using BoardKings.EngageButton;
using BoardKings.GUI.LevelUp.Signals;
using BoardKings.Types;
using MideRel.Extensions;
using UnityEngine;
using RSG;
using Utils.GUI;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using BoardKings.Utils.StrangeIOC;
using strange.extensions.signal.impl;
using BoardKings.Board;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.LevelUp;
using BoardKings.LevelUp.Commands;
using BoardKings.LevelUp.Communication;
using BoardKings.LevelUp.Signals;
using BoardKings.MiniGames.EngageButton;
using BoardKings.Music;
using BoardKings.Music.Signals;
using BoardKings.Player;
using BoardKings.Services;
using GameObjectUtils = BoardKings.Utils.GameObjectUtils;
using strange.extensions.mediation.impl;



namespace BoardKings.GUI.LevelUp
{
	public class LevelUpRewardPanelMediator : BaseMediator<LevelUpRewardPanelView> 
	{
		[Inject] public ITownHallService TownHallService { get; private set; } 
		[Inject] public IEngageButtonService EngageButtonService { get; set; }
		[Inject] public IGameServerMediatorService GameServerMediatorService { get; private set; }
		[Inject] public IBoardModel BoardModel { get; private set; }
		[Inject] public IPlayerModel PlayerModel { get; private set; }
		[Inject] public IResourcesModel ResourcesModel { get; private set; }
		[Inject] public ISFXManager SFXManager { get; private set; }
		[Inject] public IBKEventService BKEventService { get; private set; }
		[Inject] public global::Utils.GUI.ICanvasScreenManager CanvasScreenManager { get; private set; }
		[Inject] public LevelUpPanelOpenedSignal LevelUpPanelOpenedSignal { get; private set; }
		[Inject] public UpgradePerkSelectedSignal UpgradePerkSelectedSignal { get; private set; }
		[Inject] public LevelUpPanelClosedSignal LevelUpPanelClosedSignal { get; private set; }
		[Inject] public ChangeMusicSignal ChangeMusicSignal { get; private set; }

        private LevelUpSignalContext _signalContext;
        private bool _isSelecting;
        /// <summary>
        /// The same instance is pushed on open and popped in OnClose, so both signals refer to one
        /// state object.
        /// </summary>
        private InvisibleEngageButtonState _invisibleEngageButton = new InvisibleEngageButtonState();

		public override void OnRegister()
		{
			base.OnRegister();
			
			MediatedView.OpenSignal.AddListener(OnOpen);
            MediatedView.CloseSignal.AddListener(OnClose);
            MediatedView.PerkSelectedSignal.AddListener(OnPerkSelected);
            MediatedView.PrePerkSelectionSignal.AddListener(PlayClickSoundEffect);
            // The scale is applied once, at registration, not on every open.
            MediatedView.AdjustUIToScreenSize(CanvasScreenManager);
		}

		public override void OnRemove()
		{
			base.OnRemove();
			
			MediatedView.OpenSignal.RemoveListener(OnOpen);
            MediatedView.CloseSignal.RemoveListener(OnClose);
			MediatedView.PerkSelectedSignal.RemoveListener(OnPerkSelected);
            MediatedView.PrePerkSelectionSignal.RemoveListener(PlayClickSoundEffect);
		}

		private void OnOpen(LevelUpSignalContext signalContext)
		{
			if (signalContext == null)
			{
				return;
			}
			// Only one or two perks show the panel. For example, 0 or 3 perks resolve the callback
			// at once and return, so no music, button or view change happens.
			if (signalContext.PerksData.Perks.Count > 2 || signalContext.PerksData.Perks.Count == 0)
			{
				signalContext.CallbackPromise.Resolve();
				return;		
			}
			
			ChangeMusicSignal.Dispatch(MusicType.TownHall, 0f);
			
			// Kept for OnPerkSelected, which reads its perks, upgrade data and callback promise.
			_signalContext = signalContext;
			
			EngageButtonService.EngageButtonPushStateSignal.Dispatch(_invisibleEngageButton);
			
			MediatedView.Initialize(GetWrappedPerkData(signalContext.PerksData));
			
			LevelUpPanelOpenedSignal.Dispatch();
			
			// The view is initialized now but animated only once the entering sequence promise
			// resolves.
			TownHallService.PlayTownhallEnteringSequence().Then(() => MediatedView.Play());
		}

		private List<PerkDataWrapper> GetWrappedPerkData(UpgradePerkPopupData perksData)
		{
			return perksData.Perks.Select(perk => new PerkDataWrapper(perk)
			{
				CapacityIndicatorParameters = GetCapacityIndicatorParameters(perk)
			}).ToList();
		}

		/// <summary>
		/// Old capacity is the model's current value and new capacity adds the perk amount. For
		/// example, a cop capacity of 5 and an amount of 2 give old 5 and new 7. Only the rolls
		/// case also sends current energy, which the progress-bar indicator needs. Other perk types
		/// get the default value.
		/// </summary>
		private CapacityIndicatorParameters GetCapacityIndicatorParameters(PerkData perkData)
		{
			int amount = perkData.Amount.SafeConvertToInt();
			
			switch (perkData.PerkType)
			{
				case UpgradePerkType.IncreaseCopCapacity:
					return new CapacityIndicatorParameters
					{
						OldCapacity = BoardModel.CopCapacity,
						NewCapacity = BoardModel.CopCapacity + amount
					};
				
				case UpgradePerkType.IncreaseThGemsCapacity:
					return new CapacityIndicatorParameters
					{
						OldCapacity = BoardModel.TownhallGemCapacity,
						NewCapacity = BoardModel.TownhallGemCapacity + amount
					};
                
				case UpgradePerkType.IncreaseRollsCapacity:
					return new CapacityIndicatorParameters
					{
						CurrentAmount = ResourcesModel.Energy,
						OldCapacity = PlayerModel.BaseMaxEnergy,
						NewCapacity = PlayerModel.BaseMaxEnergy + amount
					};
				
				default:
					return default(CapacityIndicatorParameters);
			}
		}

		/// <summary>
		/// Runs when the view's Close dispatches CloseSignal, which OnPerkSelected triggers.
		/// </summary>
		private void OnClose()
		{
			EngageButtonService.EngageButtonPopStateSignal.Dispatch(_invisibleEngageButton);
		}

		private void OnPerkSelected(PerkData selectedPerk)
		{
			// Avoid selecting more than once
			if (_isSelecting)
			{
				return;
			}
			_isSelecting = true;

			// The Then handler runs only on success, so responsePerk stays null if the server call
			// rejects. Finally runs in both cases, and the null check below picks the branch.
			ServerResponseSelectUpgradePerk responsePerk = null;
			GameServerMediatorService.SelectUpgradePerk(selectedPerk.BuyToken).Then(response => responsePerk = response).Finally(() =>
            {
                // Close view and Cleanup by promise
                MediatedView.Close(null);
                // _isSelecting is cleared only when the callback promise settles, so a second pick
                // stays blocked until the whole selection flow has finished.
                _signalContext.CallbackPromise
                    .Finally(() =>
                    {
                        _isSelecting = false;
                        BKEventService.PublishEvent(BKEventType.ExitTownhallUpgrade);
                    });

				if (responsePerk != null)
				{
					var otherPerk = _signalContext.PerksData.Perks
						.FirstOrDefault(perk => perk != selectedPerk);
					
					// The callback promise is passed on here, not resolved, so its resolution is
					// left to this signal's handlers.
					UpgradePerkSelectedSignal.Dispatch(new SelectUpgradePerkContext()
					{
						ParamServerResponseSelectPerk = responsePerk,
						SelectedPerk = selectedPerk,
						OtherPerk = otherPerk,
						UpgradeData = _signalContext.UpgradeData,
						CallbackPromise = _signalContext.CallbackPromise
					});
				}
				else
				{
					// Without a server response, the flow ends here by resolving the callback
					// directly.
					_signalContext.CallbackPromise.Resolve();
				}
				
				// Music, town hall state and the closed signal are restored in both branches.
				ChangeMusicSignal.Dispatch(MusicType.Local, 0f);
				TownHallService.FinishSequence();
				LevelUpPanelClosedSignal.Dispatch();
            });
		}

        private void PlayClickSoundEffect()
        {
            SFXManager.Play("TapClick");
        }
    }
}
