/*
 * Keeps the player's bunny count and the resources collected through bunnies, and passes
 * population events on to listeners. The signals are created in Initialize, which must run before
 * anything is dispatched. Changing NumberOfBunnies raises BunniesAmountChanged with the signed
 * difference and sends an added or removed analytics event. Each claim is applied to
 * ResourcesModel at once, starts a server sync, and is added to ResourcesClaimed or, between
 * StartPartyMode and EndPartyMode, to a separate party total. Switching the resources type passes
 * the previous type's total to GameServerMediatorService, and ResetResourcesClaimed followed by
 * NotifyResourcesClaimedSuccesfully moves the regular totals into session statistics.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.LoginSettings;
using BoardKings.Population.ObnoNo;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.Population
{
	public class PopulationService : IPopulationService
	{
		private BKResource _partyResourcesClaimed;
		private ResourceClaims _partyResourcesClaims;
		/// <summary>
		/// Cached by the BunniesVisualSettings getter; while it is null, the next read reloads it
		/// from login settings.
		/// </summary>
		private LoginSettings.BunniesVisualSettings _lastBunniesVisualSettings;
		private byte _numberOfBunnies;
		/// <summary>
		/// Set from Time.unscaledTime on every claim. Until the first claim it stays 0, so
		/// TimeSinceLastClaim returns the time since startup.
		/// </summary>
		private float _lastClaimTime;
		private ResourceClaims _resourceClaims;
		/// <summary>
		/// A snapshot taken by ResetResourcesClaimed and held until
		/// NotifyResourcesClaimedSuccesfully reports it to session statistics and clears it.
		/// </summary>
		private BKResource _lastResourcesClaimed;
		private ResourceClaims _lastResourceClaims;
		private CollectBunniesResourcesType _currentResourcesType;
		private bool _isInPartyMode;

		[Inject]
		public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

		[Inject]
		public IResourcesModel ResourcesModel { get; private set; }

		[Inject]
		public ILoginSettingsModel LoginSettingsModel { get; private set; }

		[Inject]
		public IGameServerMediatorService GameServerMediatorService { get; private set; }

		public Signal<int> BunniesAmountChanged { get; private set; }

		public Signal<PopulationEventType, Vector3?> EventStartedSignal { get; private set; }

		public Signal<PopulationAvoidType, Transform> AviodEventStartedSignal { get; private set; }

		public Signal<PopulationAvoidType, Transform> AviodEventEndedSignal { get; private set; }

		public Signal<BKResource> NewResourcesAdded { get; private set; }

		public byte NumberOfBunnies
		{
			get { return _numberOfBunnies; }
			// Assigning the count goes through SetNewNumberOfBunnies, which raises a signal and
			// sends analytics. Use InitNumberOfBunnies to set the count silently.
			set { SetNewNumberOfBunnies(value); }
		}

		public int? NextBunnyScore { get; set; }

		public BKResource ServerSyncedCollectiblePool { get; private set; }

		public BKResource ResourcesClaimed { get; private set; }

		public CollectBunniesResourcesType CurrentResourcesType
		{
			get { return _currentResourcesType; }
			private set { SetResourcesType(value); }
		}

		public LoginSettings.BunniesVisualSettings BunniesVisualSettings
		{
			// Lazy read: login settings are read only on the first get, or again after null has
			// been assigned through the setter.
			get
			{
				if (_lastBunniesVisualSettings == null)
				{
					_lastBunniesVisualSettings = LoginSettingsModel.LoginSettings.BunniesVisualSettings;
				}
				return _lastBunniesVisualSettings;
			}

			set { _lastBunniesVisualSettings = value; }
		}

		[PostConstruct]
		public void Initialize()
		{
			BunniesAmountChanged = new Signal<int>();
			NewResourcesAdded = new Signal<BKResource>();
			EventStartedSignal = new Signal<PopulationEventType, Vector3?>();
			AviodEventStartedSignal = new Signal<PopulationAvoidType, Transform>();
			AviodEventEndedSignal = new Signal<PopulationAvoidType, Transform>();
		}

		public void EventStarted(PopulationEventType populationEventType, Vector3? worldPosition)
		{
			EventStartedSignal.Dispatch(populationEventType, worldPosition);
		}

		public void AviodEventStarted(PopulationAvoidType populationAvoidType, Transform transform)
		{
			AviodEventStartedSignal.Dispatch(populationAvoidType, transform);
		}

		public void AviodEventEnded(PopulationAvoidType populationAvoidType, Transform transform)
		{
			AviodEventEndedSignal.Dispatch(populationAvoidType, transform);
		}

		public float TimeSinceLastClaim()
		{
			// Uses unscaled time, so pausing or changing Time.timeScale does not stretch the
			// interval.
			return Time.unscaledTime - _lastClaimTime;
		}

		public void StartPartyMode()
		{
			// The party totals are reset before CurrentResourcesType changes. SetResourcesType
			// still sees the old type, so it sends the regular ResourcesClaimed total, not the
			// fresh party one.
			_isInPartyMode = true;
			_partyResourcesClaimed = new BKResource();
			_partyResourcesClaims = new ResourceClaims();
			CurrentResourcesType = CollectBunniesResourcesType.PartyResources;
		}

		public PartyResourcesResult EndPartyMode()
		{
			// Party mode is turned off first so that claims made from here on go to the regular
			// totals. The type switch then sends the party total collected so far.
			_isInPartyMode = false;
			CurrentResourcesType = CollectBunniesResourcesType.Regular;
			return new PartyResourcesResult
			{
				PartyResourceClaims = _partyResourcesClaims,
				TotalPartyResourcesClaimed = _partyResourcesClaimed
			};
		}

		/// <summary>
		/// Sets the starting count without a signal or analytics, unlike the NumberOfBunnies
		/// setter.
		/// </summary>
		public void InitNumberOfBunnies(byte numberOfBunnies)
		{
			_numberOfBunnies = numberOfBunnies;
		}

		public void SetCollectiblePool(BKResource fullPool, BKResource lastResourcesClaimed)
		{
			// The new collectibles are the pool's growth plus what was claimed meanwhile. For
			// example, with a previous pool of 10 keys, a new pool of 12 and 3 claimed, 5 keys are
			// reported.
			BKResource newCollectables = fullPool - ServerSyncedCollectiblePool + lastResourcesClaimed;
			ServerSyncedCollectiblePool = fullPool;

			NewResourcesAdded.Dispatch(newCollectables);
		}

		private void SetNewNumberOfBunnies(byte numberOfBunnies)
		{
			// The byte values are promoted to int, so the difference can be negative: going from 5
			// to 3 gives -2.
			int bunniesDelta = numberOfBunnies - _numberOfBunnies;
			if (bunniesDelta == 0)
			{
				//NOTICE: while it would actually make no difference in the logic for the instances where the bunny's amount is initially being set 
				//we added this to prevent the zero-created analytics event
				return;
			}

			// Dispatched before the field is updated, so a listener that reads NumberOfBunnies
			// still sees the old count.
			BunniesAmountChanged.Dispatch(bunniesDelta);

			_numberOfBunnies = numberOfBunnies;

			SendBunniesChangedAnalytics(bunniesDelta, BaseBKAnalyticsBunniesChangedEvent.ChangedBunnyType.ProgressionBunny);
		}

		public void OnResourcesClaimed(BKResource resource)
		{
			_lastClaimTime = Time.unscaledTime;
			// A claim adds to only one total: the party total in party mode, otherwise
			// ResourcesClaimed.
			if (_isInPartyMode)
			{
				_partyResourcesClaimed += resource;
			}
			else
			{
				ResourcesClaimed += resource;
			}

			// The resources model is updated at once, before and regardless of the server sync
			// started on the next line.
			ResourcesModel.ModifyResources(resource);

			GameServerMediatorService.StartResourceClaimedSyncCoroutine();

			CountClaimedResouces(resource);
		}

		private void CountClaimedResouces(BKResource resource)
		{
			// These totals count claims, not amounts: a claim with any positive component adds 1
			// to that counter. In party mode the same claim is counted in both sets of totals.
			_resourceClaims.TotalCoinClaims += resource.Keys > 0 ? 1 : 0;
			_resourceClaims.TotalEnergyClaims += resource.PremiumCurrency > 0 ? 1 : 0;
			_resourceClaims.TotalGemClaims += resource.Energy > 0 ? 1 : 0;

			if (_isInPartyMode)
			{
				_partyResourcesClaims.TotalCoinClaims += resource.Keys > 0 ? 1 : 0;
				_partyResourcesClaims.TotalEnergyClaims += resource.PremiumCurrency > 0 ? 1 : 0;
				_partyResourcesClaims.TotalGemClaims += resource.Energy > 0 ? 1 : 0;
			}
		}

		public void ResetResourcesClaimed()
		{
			// Moves the current totals aside so that new claims start from zero while the previous
			// batch waits for NotifyResourcesClaimedSuccesfully.
			_lastResourcesClaimed = ResourcesClaimed;
			_lastResourceClaims = _resourceClaims;

			ResourcesClaimed = BKResource.Zero;

			_resourceClaims = new ResourceClaims();
		}

		public void NotifyResourcesClaimedSuccesfully()
		{
			// Reports the batch saved by ResetResourcesClaimed, then clears it so the batch cannot
			// be reported twice.
			UpdateSessionEarning(_lastResourcesClaimed);

			_lastResourcesClaimed = BKResource.Zero;
			_lastResourceClaims = new ResourceClaims();
		}

		private void SendBunniesChangedAnalytics(int delta, BaseBKAnalyticsBunniesChangedEvent.ChangedBunnyType bunnyType)
		{
			BaseBKAnalyticsBunniesChangedEvent bunniesChangedEvent = CreatePopulationChangedEvent(delta, bunnyType);
			BKAnalyticsManager.SendSessionEvent(bunniesChangedEvent);
		}

		private BaseBKAnalyticsBunniesChangedEvent CreatePopulationChangedEvent(int delta,
			BaseBKAnalyticsBunniesChangedEvent.ChangedBunnyType bunnyType)
		{
			// A positive delta gives an added event. Any other value gives a removed event; zero
			// never gets here because SetNewNumberOfBunnies returns early.
			return delta > 0
				? (BaseBKAnalyticsBunniesChangedEvent) new BKAnalyticsBunniesAddedEvent(bunnyType)
				: new BKAnalyticsBunniesRemovedEvent(bunnyType);
		}

		private void UpdateSessionEarning(BKResource resource)
		{
			BKAnalyticsManager.SessionStatistics.AddBunnyEarnings(resource);
			BKAnalyticsManager.SessionStatistics.AddBunnyResourcesClaims(_lastResourceClaims.TotalCoinClaims,
				_lastResourceClaims.TotalGemClaims,
				_lastResourceClaims.TotalEnergyClaims);
		}

		private void SetResourcesType(CollectBunniesResourcesType newResourcesType)
		{
			// Chooses the total that belongs to the type being left. The field is then
			// overwritten, so the previous type must be kept for the server call.
			BKResource resourcesToCollect = _currentResourcesType == CollectBunniesResourcesType.Regular
				? ResourcesClaimed
				: _partyResourcesClaimed;
			CollectBunniesResourcesType previousResourcesType = _currentResourcesType;
			_currentResourcesType = newResourcesType;

			// When the outgoing total is zero, the type still changes but nothing is sent to the
			// server.
			if (resourcesToCollect.IsZero)
				return;

			GameServerMediatorService.CollectBunniesResources(resourcesToCollect, previousResourcesType);
		}
	}
}
