/*
 * Game-level remote event service for a shared board. Callers register to a board with public and
 * private player ids and a board id, and open or close the link with Connect and Disconnect; Reset
 * is separate. Each remote action, such as moves, building, cops, jail, stealing and police
 * refresh, arrives on its own typed Signal carrying its message. Creation and disposal of a remote
 * player pass its transform, and two plain events report oplog metadata changes and dispatch
 * failures caused by missing sequence numbers.
 */
using System;
using UnityEngine;
using BoardKings.Game.Communication;
using strange.extensions.signal.impl;
using BoardKings.RemoteEventService.Messages.Players;

namespace BoardKings.RemoteEventService
{
    public interface IBKRemoteEventService
    {
        event Action<RemotePlayerOplogMetadata> RemotePlayerOplogMetadataChanged;
        event Action MessageDispatchFailedDueToMissingSequenceNumbers;

        Signal<RemotePlayerMoveMessage> RemotePlayerMoved { get; }
        Signal<OwnerBuiltBuildingMessage> BoardOwnerBuiltBuilding { get; }
        Signal<IssueCopMessage> BoardOwnerIssuedCop { get; }
        Signal<RemotePlayerLeaveJailMessage> RemotePlayerLeftJail { get; }
        Signal<RemotePlayerPayJailFineMessage> RemotePlayerPaidJailFine { get; }
        Signal<RemotePlayerStealCarrotKingMessage> RemotePlayerStoleCarrotKing { get; }
        Signal<RemotePlayerStealPiggyBankMessage> RemotePlayerStoleFromPiggyBank { get; }
        Signal<PoliceRefreshMessage> RemotePlayerPoliceRefresh { get; }

        /// <summary>
        /// Passes the player's public id along with its transform.
        /// </summary>
        Signal<string, Transform> RemotePlayerCreated { get; }
        
        /// <summary>
        /// Passes the player's public id along with its transform.
        /// </summary>
        Signal<string, Transform> RemotePlayerDisposed { get; }

        /// <summary>
        /// Needs both the public and private player ids, plus the board to listen to.
        /// </summary>
        void RegisterToBoardEvents(string playerPublicId, string playerPrivateId, string boardId);
        void Connect();
        void Disconnect();
        void Reset();
    }
}
