/*
 * Holds the local player's movement signals as single instances created with the service. Each one
 * is exposed through a getter, so every caller dispatches on or listens to the same object. They
 * cover jumping to a path tile index, jumping to a world position with or without a start point,
 * and the start and end of movement. The service itself dispatches none of them.
 */
using System;
using strange.extensions.signal.impl;

namespace BoardKings.Player
{
    public class LocalPlayerService : ILocalPlayerService
    {
        #region Private Members

        /// <summary>
        /// Carries the target path tile index as a byte, the same type used for the player's stored
        /// tile.
        /// </summary>
        private readonly Signal<byte, Action> _jumpToPathTile = new Signal<byte, Action>();
        private readonly Signal<PlayerJumpFromPositionToPositionData, Action> _jumpFromToWorldPositionSignal = new Signal<PlayerJumpFromPositionToPositionData, Action>();
        private readonly Signal<PlayerJumpToPositionData> _jumpToWorldPositionSignal = new Signal<PlayerJumpToPositionData>();
        private readonly Signal _playerMovementStartSignal = new Signal();
        private readonly Signal _playerMovementCompleteSignal = new Signal();

        #endregion ( Private Members )


        #region ILocalPlayerService Implementation

        public Signal<PlayerJumpToPositionData> JumpToWorldPositionSignal
        {
            get { return _jumpToWorldPositionSignal; }
        }

        public Signal<PlayerJumpFromPositionToPositionData, Action> JumpFromToWorldPositionSignal
        {
            get { return _jumpFromToWorldPositionSignal; }
        }

        public Signal<byte, Action> JumpToPathTile
        {
            get { return _jumpToPathTile; }
        }

        public Signal PlayerMovementCompleteSignal
        {
            get { return _playerMovementCompleteSignal; }
        }

        public Signal PlayerMovementStartSignal
        {
            get { return _playerMovementStartSignal; }
        }

        #endregion
    }
}
