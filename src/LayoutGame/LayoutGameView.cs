/*
 * Owns the mini-game flow manager and the objects it spawns under its own transform: a clone of
 * the layout game asset or a not-available prefab. Initialize clears any earlier instance, clones
 * the asset, hands the clone to the flow manager and returns the clone's Values for the service to
 * update. Dispose destroys whichever instances exist, and the reward signals come straight from
 * the flow manager.
 */
using BoardKings.GameCamera;
using MiniGames;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using System;
using UnityEngine;

namespace BoardKings.LayoutGame
{
    public class LayoutGameView : View
    {
        /// <summary>
        /// The trigger name is hashed once and shared by all views.
        /// </summary>
        private static readonly int NOT_AVAILABLE_STATE_SHOW = Animator.StringToHash("Show");

        [SerializeField]
        private MiniGameManager _flowManager;

        private MiniGameExportData _layoutInstance = null;
        private GameObject _notAvailableInstance;

        public Signal<Transform> OnPrepareForReward { get { return _flowManager.OnPrepareForReward; } }

        public Signal<Transform> OnGameFinishedReward { get { return _flowManager.OnGameFinishedReward; } }

        public void Dispose()
        {
            if (_layoutInstance != null)
            {
                Destroy(_layoutInstance.gameObject);
                _layoutInstance = null;
                // The flow manager is disposed only when a game instance existed.
                _flowManager.Dispose();
            }

            if (_notAvailableInstance != null)
            {
                Destroy(_notAvailableInstance);
                _notAvailableInstance = null;
            }
        }

        public void SetUpNotAvailableState(GameObject notAvailalbeObject)
        {
            // Passing true keeps the prefab's world position and rotation instead of placing it
            // relative to this transform.
            _notAvailableInstance = Instantiate(notAvailalbeObject, transform, true);

            Animator _animator = _notAvailableInstance.GetComponent<Animator>();
            if (_animator != null)
            {
                _animator.SetTrigger(NOT_AVAILABLE_STATE_SHOW);
            }
        }

        public MiniGameDataValues Initialize(LayoutGameData data, MiniGameExportData layoutGameAsset, IRootCameraController rootCameraController, ILayoutGameUIDispalyer ui, bool ownBoard)
        {
            // Disposing first means a repeated Initialize never leaves two game instances or a
            // stale not-available object.
            Dispose();
            _layoutInstance = Instantiate(layoutGameAsset, transform, true);
            _flowManager.Init(_layoutInstance, ui, rootCameraController, null, ownBoard);
            return _layoutInstance.Values;
        }

        public void StartGameOperation(Action onComplete)
        {
            _flowManager.StartMiniGame(onComplete);
        }
    }
}
