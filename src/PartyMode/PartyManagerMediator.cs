/*
 * Runs a timed party on the board. UpdatePartyStatus reads the pending flag from the player state,
 * and StartParty consumes it, waiting if needed until the player is no longer engaged. SetupParty
 * then resets the camera, darkens the scene, puts path tiles into party mode and shows the party
 * popup. When the popup closes, its response either undoes those visuals or starts the Party
 * coroutine, which hides the quest panel, locks camera input and plays party music for the
 * configured duration before restoring everything. The package and transaction ids kept from
 * StartParty go into both the start and end analytics events.
 */
using System.Collections;
using strange.extensions.mediation.impl;
using BoardKings.Board;
using BoardKings.Game.DisplayManager;
using BoardKings.GameCamera;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.PartyMode;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Music;
using BoardKings.Music.Signals;
using BoardKings.PartyMode.Communication;
using BoardKings.PartyMode.Signals;
using BoardKings.Player;
using BoardKings.Population;
using BoardKings.Quests;
using BoardKings.Services;
using BoardKings.Utils;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Game.Session;
using UnityEngine;

namespace BoardKings.PartyMode
{
	public class PartyManagerMediator : Mediator, IDisplayBorrower, IPartyModeManager
	{
		[Inject] public PartyManagerView MediatedView { get; private set; }
		[Inject] public IPathTileController PathTileController { get; private set; }
		[Inject] public IPartyModeService PartyModeService { get; private set; }
		[Inject] public IGameCameraService GameCameraService { get; private set; }
		[Inject] public IDisplayManager DisplayManager { get; private set; }
		[Inject] public IPlayerEngagementService EngagementService { get; private set; }
		[Inject] public IPopulationService PopulationService { get; private set; }
		[Inject] public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
		[Inject] public ISessionModel SessionModel { get; private set; }
		[Inject] public ChangeMusicSignal ChangeMusicSignal { get; private set; }
		[Inject] public ShowPopupSignal ShowPopupSignal { get; private set; }
		[Inject] public PartyAboutToStartSignal PartyAboutToStartSignal { get; private set; }
		[Inject] public PartyStartedSignal PartyStartedSignal { get; private set; }
		[Inject] public PartyEndedSignal PartyEndedSignal { get; private set; }

		/// <summary>
		/// Set only from the PartyPending bit in UpdatePartyStatus, and cleared when StartParty
		/// consumes it.
		/// </summary>
		public bool HasPartyPending { get; private set; }

		private const float PARTY_MUSIC_FADE_DURATION = 1.0f;

		/// <summary>
		/// Kept from StartParty so the popup trigger name and both analytics events carry the same
		/// ids; each StartParty that passes the guard overwrites them, with null when omitted.
		/// </summary>
		private string _jellyPackageId;
		private string _transactionId;

		[PostConstruct]
		public void Initiailize()
		{
			// Registering with the service is what lets its UpdatePartyStatus and StartParty calls
			// reach this mediator.
			PartyModeService.RegisterManager(this);

			PathTileController.SetPartyColors(MediatedView.TilePartyColors);
		}

		public void UpdatePartyStatus(PlayerStateFlags playerState)
		{
			// Bit test: any player state that includes the PartyPending flag marks a party as
			// pending, and states without it clear the mark.
			HasPartyPending = (playerState & PlayerStateFlags.PartyPending) > 0;
		}

		public void StartParty(string jellyPackageId = null, string transactionId = null)
		{
			// Without a pending party the call does nothing, so each pending flag starts at most
			// one party.
			if (!HasPartyPending)
			{
				return;
			}

			_jellyPackageId = jellyPackageId;
			_transactionId = transactionId;

			// Cleared before any waiting, so a second StartParty while the engagement listener is
			// attached returns at the guard instead of adding another listener.
			HasPartyPending = false;

			// While the player is engaged, setup is deferred until the engagement-ended signal.
			if (EngagementService.IsPlayerEngaged)
			{
				EngagementService.PlayerNoLongerEngagedSignal.AddListener(OnPlayerEngagementEnded);
			}
			else
			{
				SetupParty();
			}
		}

		private void OnPlayerEngagementEnded()
		{
			// If the player is engaged again when this fires, the listener stays attached and
			// setup waits for the next signal.
			if (EngagementService.IsPlayerEngaged)
			{
				return;
			}

			// Removed before setup so one StartParty sets up the party only once.
			EngagementService.PlayerNoLongerEngagedSignal.RemoveListener(OnPlayerEngagementEnded);

			SetupParty();
		}

		private void SetupParty()
		{
			var partySettings = SessionModel.LastLoginResponse.CurrentSettings.PartySettings;
			// Without party settings in the last login response, no visual change is made.
			if (partySettings == null)
			{
				return;
			}

			GameCameraService.ResetCameraToDefaultPositionAndFOV.Dispatch();

			// The context hands the duration to the popup and exposes the promise that resolves
			// when the popup closes.
			var partyPopupContext = new PartyPopupContext(partySettings.PartyDuration);
			PartyAboutToStartSignal.Dispatch();

			// Darkness and tile party mode go on before the popup so the board already shows the
			// party look behind it; ProcessPartyResponse turns them off again if no party starts.
			MediatedView.ToggleDarkness(true);
			PathTileController.TogglePartyMode(true);
			ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.AfterPurchaseParty, partyPopupContext, PopupPriorityType.Regular) {TriggerName = _jellyPackageId});
			// The duration read here is the one that times the whole party in the coroutine.
			partyPopupContext.ClosedPromise.Then((response) =>
			{
				ProcessPartyResponse(response, partySettings.PartyDuration);
			});
		}

		private void ProcessPartyResponse(ServerResponseStartParty response, int partyDuration)
		{
			// A null response means the popup closed without a started party; darkness and tile
			// party mode are switched back off.
			if (response == null)
			{
				MediatedView.ToggleDarkness(false);
				PathTileController.TogglePartyMode(false);
				return;
			}

			// Runs as a coroutine so the party can wait out its duration across frames.
			StartCoroutine(Party(response, partyDuration));
		}

		/// <summary>
		/// Timeline for a 30-second duration: party music plays for 29 seconds, local music fades
		/// in over 1 second, and only after that second are the quest panel, camera input, darkness
		/// and tiles restored, so the total is partyDuration seconds. A duration of 1 or less makes
		/// the first wait end at once.
		/// </summary>
		private IEnumerator Party(ServerResponseStartParty response, int partyDuration)
		{
			PopulationService.StartPartyMode();

			SendStartPartyAnalytics(response);

			PartyStartedSignal.Dispatch(response);

			// The quest panel is borrowed with this mediator as borrower for the whole party and
			// returned after the visuals are restored.
			var questPanel = DisplayManager.BorrowDisplayer<IQuestPanelDisplayer>(this);
			ChangePartyState(questPanel, true);

			// A fade of 0 switches to party music immediately.
			ChangeMusicSignal.Dispatch(MusicType.Party, 0);

			yield return new WaitForSeconds(partyDuration - PARTY_MUSIC_FADE_DURATION);

			ChangeMusicSignal.Dispatch(MusicType.Local, PARTY_MUSIC_FADE_DURATION);

			yield return new WaitForSeconds(PARTY_MUSIC_FADE_DURATION);

			ChangePartyState(questPanel, false);

			MediatedView.ToggleDarkness(false);
			PathTileController.TogglePartyMode(false);
			DisplayManager.ReturnDisplayer<IQuestPanelDisplayer>(questPanel, this);

			// Dispatched after the visuals are restored and before the population's party results
			// are collected.
			PartyEndedSignal.Dispatch();

			// EndPartyMode returns the claimed resources that feed the end analytics event.
			var partyResources = PopulationService.EndPartyMode();

			SendEndPartyAnalytics(partyResources);
		}

		/// <summary>
		/// Switches quest panel, camera interaction and disco ball together: true hides the panel
		/// and forces camera interaction off, false shows the panel and re-enables interaction.
		/// </summary>
		private void ChangePartyState(IQuestPanelDisplayer questPanel, bool isPartyOn)
		{
			if(isPartyOn)
			{
				questPanel.Hide();
				GameCameraService.ForceInteractionDisabled.Dispatch();
			}
			else
			{
				questPanel.Show();
				GameCameraService.SetUserInteractionEnabled.Dispatch(true);
			}
			
			MediatedView.ShowHideDiscoBall(isPartyOn);
		}

		#region Analytics

		void SendStartPartyAnalytics(ServerResponseStartParty response)
		{
			// Reports the ids kept from StartParty with the keys, premium currency and energy
			// listed as collectible in the start response.
			BKAnalyticsManager.SendSessionEvent(new BKAnalyticsPartyStartedEvent(_transactionId,
				_jellyPackageId,
				response.CollectiblePartyResources.Keys,
				response.CollectiblePartyResources.PremiumCurrency,
				response.CollectiblePartyResources.Energy));
		}

		void SendEndPartyAnalytics(PartyResourcesResult partyResources)
		{
			// Sends coin, gem and energy claim counts alongside the total keys, premium currency
			// and energy claimed, together with the ids kept from StartParty.
			BKAnalyticsManager.SendSessionEvent(new BKAnalyticsPartyEndedEvent(_transactionId,
				_jellyPackageId,
				partyResources.PartyResourceClaims.TotalCoinClaims,
				partyResources.TotalPartyResourcesClaimed.Keys,
				partyResources.PartyResourceClaims.TotalGemClaims,
				partyResources.TotalPartyResourcesClaimed.PremiumCurrency,
				partyResources.PartyResourceClaims.TotalEnergyClaims,
				partyResources.TotalPartyResourcesClaimed.Energy));
		}

		#endregion
	}
}
