using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Board;
using BoardKings.Avatars;
using BoardKings.Themes;
using MideRel.Logs;
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using UnityEngine;
using strange.extensions.signal.impl;
using BoardKings.Player.Base;
using BoardKings.Path;
using BoardKings.Player.Remote.ActionQueue;

namespace BoardKings.Player.Remote
{
    /// <summary>
    /// Holds one pooled RemotePlayerView per remote player id and gates their action queues through
    /// a shared real-time lock, so only the current locker's queue advances.
    /// </summary>
    public class RemotePlayerCollectionView : View
    {
        [SerializeField] private RemotePlayerView _remotePlayerViewPrefab;

        public event Action<string,RemotePlayerView> PlayerViewCreated;
        public event Action<string, RemotePlayerView> DisposingPlayerView;
        public event Action AllLocksCleared;

        public event Action<BasePlayerView> SteppedOnAnotherAvatar;

        /// <summary>
        /// The queue is locked forever until at least 1 player unlocks it.
        /// If by then no player unlocks it, there is a mechanism
        /// that force unlocks the queue and clears all queue actions of all remote players.
        /// 
        /// This allow the following situation to occur:
        /// at Tn: A: lockPlay
        /// at Tn: B: lockPlay
        /// at Tn: B: AttackMove
        /// at Tn: B: 
        /// at Tn: A: AttackMove
        /// at Tn: A:
        /// at Tn:+1: B: unlockPlay
        /// at Tn+2: A: unlockPlay <-- this is after the queue was forced unlocked and cleared
        /// </summary>
        private const float QUEUE_LOCK_TIMEOUT_DURATION = 4f;
        /// <summary>
        /// Upper bound on lock-order snapping passes; after 21 passes the loop stops and everything
        /// is snapped to its final state regardless of remaining locks.
        /// </summary>
        private const float QUEUE_SNAPPING_MAX_ITERATIONS_TO_UNLOCK_BY_ORDER = 20;
        
        private IJellyLogger _logger;
        private Dictionary<String, RemotePlayerView> _remotePlayerViewsById;
        private FastPool _remotePlayerViewPool;
        private RealTimeLockManager _realTimeLockManager;
        /// <summary>
        /// Applied to every view on creation too, so players who join while hidden start hidden.
        /// </summary>
        private bool _showRemotePlayers = true;
        
        public void Initialize(IJellyLogger logger)
        {
            _logger = logger;
        }

        protected override void Awake()
        {
            base.Awake();

            _remotePlayerViewsById = new Dictionary<string, RemotePlayerView>();
            _remotePlayerViewPool = new FastPool(_remotePlayerViewPrefab.gameObject);

            _realTimeLockManager = new RealTimeLockManager();
            // Unsubscribed in OnDestroy; DisposeAll and the snap methods move this subscription
            // to each manager they create.
            _realTimeLockManager.AllLocksCleared += OnAllLocksCleared;
        }

        protected override void OnDestroy()
        {
            _realTimeLockManager.AllLocksCleared -= OnAllLocksCleared;
            
            base.OnDestroy();
        }

        private void OnAllLocksCleared()
        {
            AllLocksCleared.SafeInvoke();
        }

        private void ReplaceLockManager()
        {
            _realTimeLockManager.AllLocksCleared -= OnAllLocksCleared;
            _realTimeLockManager = new RealTimeLockManager();
            _realTimeLockManager.AllLocksCleared += OnAllLocksCleared;
        }

        /// <summary>
        /// Stores the flag as well as applying it, so views created later through
        /// GetOrCreateRemotePlayerView pick up the same visibility.
        /// </summary>
        public void SetRemotePlayerVisibility(bool isVisible)
        {
            _showRemotePlayers = isVisible;

            foreach (RemotePlayerView remotePlayerView
                in _remotePlayerViewsById.Values)
            {
                remotePlayerView.ShowHide(_showRemotePlayers);
            }
        }

        #region Queries

        private bool RemotePlayerViewExists(string playerId)
        {
            return _remotePlayerViewsById.ContainsKey(playerId);
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown id; callers check existence first, except
        /// SetPlayerJailedImmediate.
        /// </summary>
        private RemotePlayerView GetRemotePlayerView(string playerId)
        {
            return _remotePlayerViewsById[playerId];
        }

        private bool IsRegistered(string playerId)
        {
            return _remotePlayerViewsById.ContainsKey(playerId);
        }

        #endregion

        #region Regsitration

        /// <summary>
        /// If the avatar's theme is not available locally, the first common idol of the local
        /// fallback theme is shown instead. A second registration for the same id reuses the
        /// existing view and only logs a warning.
        /// </summary>
        public void RegisterRemotePlayer(string playerId, int tileIndex ,IViewTile tile, IAvatarsResourceProvider avatarResourceProvider,
                    int avatarId,byte avatarType, byte avatarSize, IPathTileStackManager pathTileStackManager, IThemeAssetsProvider themeAssetsProvider, IInventoryData inventoryData)
        {
            int avatarThemeId = inventoryData.GetAvatarTheme(avatarId).ThemeId;

            if (!themeAssetsProvider.IsThemeAvailable(avatarThemeId))
            {
                avatarId = inventoryData
                    .GetThemeData(themeAssetsProvider.GetLocalFallbackThemeId())
                    .CommonIdolz.First().Id;
            }

            RemotePlayerView remotePlayerView;
            // Returns false when the view already existed; the position and avatar below are still
            // applied to it.
            bool isCreated = GetOrCreateRemotePlayerView(playerId, out remotePlayerView);
            
            if(!isCreated)
            {
                _logger.Log("Warning: remote player joined board, but their view already existed. Player num: "+playerId
                            ,LogLevelType.Warn);
            }

            remotePlayerView.SetupPositionOnTile(tileIndex,tile, pathTileStackManager);
            remotePlayerView.ApplySelfPoolingAvatar(avatarResourceProvider,avatarId,avatarType,avatarSize);
            // Removed again in DisposeRemotePlayerView.
            remotePlayerView.SteppedOnAnotherAvatarSignal.AddListener(
                OnPlayerSteppedOnAnotherPlayer);
        }

        #endregion

        #region Realtime Data Concurrency Handling

        /// <summary>
        /// Pausing is recomputed for every view after each lock change, because the current locker
        /// may have changed.
        /// </summary>
        public void RequestQueueLock(string lockerPlayerId)
        {
            _realTimeLockManager.RequestLock(lockerPlayerId);
            RefreshQueuePausingForAllViews();
        }

        public void RequestQueueRelease(string lockingPlayerId)
        {
            _realTimeLockManager.Unlock(lockingPlayerId);
            RefreshQueuePausingForAllViews();
        }

        /// <summary>
        /// With no lock nobody pauses; while locked, only the current locker keeps running.
        /// </summary>
        private bool ShouldLockQueueForPlayer(string playerId) {
            return _realTimeLockManager.IsLocked && !_realTimeLockManager.IsCurrentLocker(playerId);
        }

        private void RefreshQueuePausingForAllViews() {
            foreach (var kvp in _remotePlayerViewsById)
            {
                string playerId = kvp.Key;
                RemotePlayerView remotePlayerView = kvp.Value;
                
                if (ShouldLockQueueForPlayer(playerId))
                {
                    remotePlayerView.PauseActionQueue();
                } else
                {
                    remotePlayerView.ResumeActionQueue();
                }
            }
        }

        #endregion
        
        /// <summary>
        /// An unknown id only logs a warning and returns, so repeated calls are harmless.
        /// </summary>
        public void DisposeRemotePlayerImmediately(string playerId)
        {
            if (!_remotePlayerViewsById.ContainsKey(playerId))
            {
                _logger.Log("Warning: Request to dispose non existant remote player",LogLevelType.Warn);
                return;
            }
            
            DisposeRemotePlayerView(playerId);
        }

        /// <summary>
        /// Registers the player on first sight, using the move's tile and avatar data, before
        /// queuing the move.
        /// </summary>
        public void QueueMoveRemotePlayer(IQueuedActionService queuedActionService, string playerId,
            TileMovementContext tileMovementContext,int tileIndex,
            IViewTile tile, IAvatarsResourceProvider avatarResourceProvider, int avatarId, byte avatarType,
            byte avatarSize, IPathTileStackManager pathTileStackManager,
            IThemeAssetsProvider themeAssetsProvider, IInventoryData inventoryData)
        {
            if (!IsRegistered(playerId))
            {
                RegisterRemotePlayer(playerId,tileIndex,tile,avatarResourceProvider,avatarId,avatarType,avatarSize, 
                    pathTileStackManager, themeAssetsProvider, inventoryData);
            }

            // Checked before the action is queued, so a null context never reaches the queue.
            if (tileMovementContext == null)
            {
                throw new InvalidOperationException("Got null move data when moving remote player");
            }

            RemotePlayerView remotePlayerView = GetRemotePlayerView(playerId);
            var moveAction = new MoveQueueAction(queuedActionService, tileMovementContext);
            remotePlayerView.QueueAction(moveAction);
        }

        /// <summary>
        /// Iterates a copy of the keys because disposal removes entries from the dictionary. The
        /// lock manager is replaced so no stale lock outlives the players.
        /// </summary>
        public void DisposeAll()
        {
            var remotePlayerIds = new List<string>(_remotePlayerViewsById.Keys);
            foreach (string playerId in remotePlayerIds)
            {
                DisposeRemotePlayerView(playerId);
            }

            // Pausing is not refreshed here; no views remain to refresh.
            ReplaceLockManager();
        }

        public void QueueAction(string playerId, IQueueAction queueAction)
        {
            if (!RemotePlayerViewExists(playerId))
            {
                _logger.Log("Queuing actions for non-existant players is not supported",LogLevelType.Warn);
                return;
            }
            RemotePlayerView remotePlayerView = GetRemotePlayerView(playerId);
            remotePlayerView.QueueAction(queueAction);
        }

        /// <summary>
        /// Applies every queued action's final state at once, then drops all locks and resumes
        /// every queue.
        /// </summary>
        public void SnapAllPlayerViewsToFinalState() {
            //clone because remote player detach might be called which can cause
            //our list to be changed while we enumerate over it
            var playerViews = new List<RemotePlayerView>(_remotePlayerViewsById.Values);
            foreach (var remotePlayerView in playerViews)
            {
                remotePlayerView.SnapStateToEndOfQueue();
            }

            // A fresh manager discards every lock, so the refresh below resumes all views.
            ReplaceLockManager();
            
            RefreshQueuePausingForAllViews();
        }

        /// <summary>
        /// Snapping all remote players to last update in the order of the their locking.
        /// The players at the current locked order are processed in the order of their respected locking
        /// Because the processing can come from the action queue (which may refill the queue of players that are before in locking order),
        /// it is run in an iterative manner. The order of operation is:
        /// 1) process all players at the top of the lock stack. 
        /// 2) if any additional new final requests were added to the queue, to the processing procedure (1) again until the queue is empty
        /// 3) the top of the lock stack is removed and te procedure (1) can continue for the rest of the lock queue.
        /// </summary>
        public void SnapAllPlayerViewsToFinalStateByLockOrder() {
            // Each pass snaps one action per current locker; the loop ends once locks clear or the
            // iteration cap is passed.
            int iterationsCount = 0;
            // make a copy. We don't want to enumerate on a changing list
            var playerViews = new List<RemotePlayerView>(_remotePlayerViewsById.Values);
            while (_realTimeLockManager.IsLocked) {
                foreach (RemotePlayerView remotePlayerView in playerViews) {
                    if (_realTimeLockManager.IsCurrentLocker(remotePlayerView.PublicId)) {
                        remotePlayerView.SnapNextQueueAction();
                    }
                }
                iterationsCount++;
                // safeguard
                if (iterationsCount > QUEUE_SNAPPING_MAX_ITERATIONS_TO_UNLOCK_BY_ORDER) {
                    break;
                }
            }
            // just to be safe
            SnapAllPlayerViewsToFinalState();
        }

        /// <summary>
        /// Throws if the player is not registered; there is no existence check here.
        /// </summary>
        public void SetPlayerJailedImmediate(string remotePlayerId)
        {
            RemotePlayerView remotePlayerView = GetRemotePlayerView(remotePlayerId);
            remotePlayerView.ShowJail(true);
        }

        #region Encapsulation
        
        /// <summary>
        /// New views are named and bound to this collection, given the current visibility, then
        /// added to the dictionary. Pausing is refreshed so a newcomer pauses if another player
        /// holds the lock.
        /// </summary>
        private bool GetOrCreateRemotePlayerView(string playerId, out RemotePlayerView remotePlayerView)
        {
            bool wasCreated = false;

            if (!_remotePlayerViewsById.TryGetValue(playerId, out remotePlayerView))
            {
                remotePlayerView = _remotePlayerViewPool.FastInstantiate<RemotePlayerView>(transform);
                remotePlayerView.OnRegister(playerId, this);
                remotePlayerView.ShowHide(_showRemotePlayers);
                _remotePlayerViewsById.Add(playerId, remotePlayerView);

                wasCreated = true;

                RefreshQueuePausingForAllViews();

                // Raised only for new views, after the view is in the dictionary.
                PlayerViewCreated.SafeInvoke(playerId, remotePlayerView);
            }

            return wasCreated;
        }

        private void DisposeRemotePlayerView(string playerId)
        {
            if (!_remotePlayerViewsById.ContainsKey(playerId))
            {
                _logger.Log("Request to dispose non-existant remote player number: " + playerId,
                    LogLevelType.Warn);
                return;
            }

            RemotePlayerView remotePlayerView = _remotePlayerViewsById[playerId];
            // OnRemove clears the id and owner, so PublicId is null from this point on.
            remotePlayerView.OnRemove();
            remotePlayerView.RevertSelfPoolingAvatar();
            remotePlayerView.ClearActionQueue();
            remotePlayerView.DetachFromBoard();
            remotePlayerView.SteppedOnAnotherAvatarSignal.RemoveListener(
                OnPlayerSteppedOnAnotherPlayer);
            // Removed before DisposingPlayerView is raised, so handlers no longer find the id in
            // the collection.
            _remotePlayerViewsById.Remove(playerId);

            DisposingPlayerView.SafeInvoke(playerId, remotePlayerView);

            // The view goes back to the pool last, after listeners have seen it.
            _remotePlayerViewPool.FastDestroy(remotePlayerView);
        }

        private void OnPlayerSteppedOnAnotherPlayer(BasePlayerView basePlayerView) {
            SteppedOnAnotherAvatar.SafeInvoke(basePlayerView);
        }

        #endregion


        /// <summary>
        /// A lock held for more than 4 seconds is force-released so other players' queues do not
        /// stay paused forever.
        /// </summary>
        private void Update()
        {
            //timeout on the queue lock
            var shouldForceUnlock = _realTimeLockManager.IsLocked
                && _realTimeLockManager.CurrentLockDuration() > QUEUE_LOCK_TIMEOUT_DURATION;
            if (shouldForceUnlock)
            {
                _realTimeLockManager.ForceCurrentLockRelease();
                RefreshQueuePausingForAllViews();
            }
        }
    }
}
