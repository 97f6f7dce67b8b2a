/*
 * Gives callers a fixed entry point to whichever transition manager is currently registered,
 * forwarding every call to it. With no manager registered, the bool queries return false,
 * GetTransitionData returns null and the promise methods return a rejected promise, so callers
 * never reach a null reference. The two signals are created once here and exposed, so listeners
 * can subscribe regardless of which manager registers later.
 */
using UnityEngine;
using RSG;
using strange.extensions.signal.impl;
using BoardKings.Game.FeatureFlags;

namespace BoardKings.LayoutTransition
{
	public class TransitionSequenceService : ITransitionManager, ITransitionSequenceService
	{
		[Inject] public IFeatureFlagsModel FeatureFlagsModel { get; private set; }

		private ITransitionManager _transitionManager;
		private readonly Signal _openBoxFlowStartedSignal = new Signal();
		private readonly Signal _openBoxFlowEndedSignal = new Signal();

		public Signal OpenBoxFlowStartedSignal => _openBoxFlowStartedSignal;

		public Signal OpenBoxFlowEndedSignal => _openBoxFlowEndedSignal;

		/// <summary>
		/// Replaces any previously registered manager; only one is held at a time.
		/// </summary>
		public void RegisterManager(ITransitionManager manager)
		{
			_transitionManager = manager;
		}

		public void UnregisterManager()
		{
			_transitionManager = null;
		}

		public bool DoesPlayerHaveOngoingTransition(string playerId)
		{
			return _transitionManager != null && _transitionManager.DoesPlayerHaveOngoingTransition(playerId);
		}

		public TransitionPersistentData GetTransitionData()
		{
			return _transitionManager?.GetTransitionData();
		}

		public IPromise PrepareTransition(Board.Data.BoardData nextBoardData, System.Collections.Generic.List<Economy.BKResource> tileResources,
		                                  System.Collections.Generic.List<byte> diceThrows, int? newPlayerTilePosition = null)
		{
			// The rejection carries a NullReferenceException, so callers see a missing manager
			// through the promise's failure path rather than as a thrown exception.
			return _transitionManager != null ? _transitionManager.PrepareTransition(nextBoardData, tileResources, diceThrows, newPlayerTilePosition) : Promise.Rejected(new System.NullReferenceException("No transition manager found"));
		}

		public IPromise PrepareOngoingTransition(Board.Data.BoardData nextBoardData, int? playerPosition = null)
		{
			return _transitionManager != null ? _transitionManager.PrepareOngoingTransition(nextBoardData, playerPosition) : Promise.Rejected(new System.NullReferenceException("No transition manager found"));
		}

		public IPromise PlaySequence()
		{
			return _transitionManager != null ? _transitionManager.PlaySequence() : Promise.Rejected(new System.NullReferenceException("No transition manager found"));
		}

		public bool RequestDiceThrow()
		{
			return _transitionManager != null && _transitionManager.RequestDiceThrow();
		}
	}
}
