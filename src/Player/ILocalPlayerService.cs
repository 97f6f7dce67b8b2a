/*
 * Signals moving the local player: jump between world positions with a completion action, jump to
 * a position, jump to a path tile by byte index, and movement start and complete.
 */
using BoardKings.Board;
using strange.extensions.signal.impl;
using System;
using UnityEngine;

namespace BoardKings.Player
{
    public interface ILocalPlayerService
    {
        Signal<PlayerJumpFromPositionToPositionData, Action> 
            JumpFromToWorldPositionSignal { get; }

        Signal<PlayerJumpToPositionData> JumpToWorldPositionSignal { get; }

        Signal<byte, Action> JumpToPathTile { get; }
        
        Signal PlayerMovementCompleteSignal { get; }

        Signal PlayerMovementStartSignal { get; }
    }
}
