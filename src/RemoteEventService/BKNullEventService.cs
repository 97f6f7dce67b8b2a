/*
 * Implements the remote event service contract with no behavior: every signal exists but nothing
 * dispatches on it, neither event is raised, and each call returns without effect.
 */
using System;
using BoardKings.Game.Communication;
using strange.extensions.signal.impl;
using BoardKings.RemoteEventService.Messages.Players;
using UnityEngine;

namespace BoardKings.RemoteEventService
{
    /// <summary>
    /// A plain class rather than a MonoBehaviour, so it needs no scene object or Unity lifecycle.
    /// </summary>
    public class BKNullEventService : IBKRemoteEventService
    {
        /// <summary>
        /// Only stored; nothing in this class reads or updates these values.
        /// </summary>
        public long LastMessageUnixTimestamp { get; set; }

        public int LastMessageSeq { get; set; }

        public Signal<RemotePlayerMoveMessage> RemotePlayerMoved { get; private set; }

        public Signal<OwnerBuiltBuildingMessage> BoardOwnerBuiltBuilding { get; private set; }

        public Signal<IssueCopMessage> BoardOwnerIssuedCop { get; private set; }

        public Signal<RemotePlayerLeaveJailMessage> RemotePlayerLeftJail { get; private set; }

        public Signal<RemotePlayerStealPiggyBankMessage> RemotePlayerStoleFromPiggyBank { get; private set; }

        public Signal<RemotePlayerPayJailFineMessage> RemotePlayerPaidJailFine { get; private set; }

        public Signal<RemotePlayerStealCarrotKingMessage> RemotePlayerStoleCarrotKing { get; private set; }
        
        public Signal<PoliceRefreshMessage> RemotePlayerPoliceRefresh { get; private set; }

        public event Action<RemotePlayerOplogMetadata> RemotePlayerOplogMetadataChanged;
        public event Action MessageDispatchFailedDueToMissingSequenceNumbers;

        public Signal<string, Transform> RemotePlayerCreated { get; private set; }
        public Signal<string, Transform> RemotePlayerDisposed { get; private set; }

        /// <summary>
        /// Signals are built eagerly so subscribers can attach without null checks, even though
        /// none will fire.
        /// </summary>
        public BKNullEventService()
        {
            RemotePlayerMoved = new Signal<RemotePlayerMoveMessage>();
            BoardOwnerBuiltBuilding = new Signal<OwnerBuiltBuildingMessage>();
            BoardOwnerIssuedCop = new Signal<IssueCopMessage>();
            RemotePlayerLeftJail = new Signal<RemotePlayerLeaveJailMessage>();
            RemotePlayerStoleFromPiggyBank = new Signal<RemotePlayerStealPiggyBankMessage>();
            RemotePlayerPaidJailFine = new Signal<RemotePlayerPayJailFineMessage>();
            RemotePlayerStoleCarrotKing = new Signal<RemotePlayerStealCarrotKingMessage>();
            RemotePlayerPoliceRefresh = new Signal<PoliceRefreshMessage>();
            RemotePlayerCreated = new Signal<string, Transform>();
            RemotePlayerDisposed = new Signal<string, Transform>();
        }

        /// <summary>
        /// Accepts and ignores the board registration, so callers need no special case for this
        /// service.
        /// </summary>
        public void RegisterToBoardEvents(string publicPlayerId, string privatePlayerId, string boardId)
        {
        }

        public void Connect()
        {
        }

        public void Disconnect()
        {
        }

        public void Reset()
        {
        }
    }
}
