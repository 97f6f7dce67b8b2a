/*
 * Simulates a remote event feed without a network. Once play time passes 20 seconds, Update fires
 * one fake message at least half a second apart, each for a random player id, with randomized
 * content dispatched on the matching signal. Per-player state shared by the generators lives in
 * two dictionaries, the tile each id stands on and whether it is jailed, so later messages for the
 * same id follow from earlier ones. Awake must run before Update, because it creates the signals
 * and registers the weighted generators. The connection and registration calls do no real work.
 */
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.Player;
using BoardKings.RemoteEventService.Messages.Data;
using BoardKings.RemoteEventService.Messages.Players;
using BoardKings.RemoteEventService.Messages.Players.Common;
using System;
using System.Collections.Generic;
using MideRel.Logs;
using strange.extensions.signal.impl;
using UnityEngine;
using Random = UnityEngine.Random;
namespace BoardKings.RemoteEventService
{
    /// <summary>
    /// A MonoBehaviour so Unity drives it through Awake and Update; it has to sit on an active,
    /// enabled GameObject for any message to be produced.
    /// </summary>
    public class BKMockRemoteEventService : MonoBehaviour, IBKRemoteEventService
    {
        #region Constants & shorthands

        /// <summary>
        /// Every generated message targets this id, whatever board id was passed to
        /// RegisterToBoardEvents.
        /// </summary>
        public const string WILDCARD_BOARD_ID = "MockBoardId";        
        const string LOGGER_PREFIX = "MockRemoteEventService";

        #endregion

        /// <summary>
        /// Board state that build messages evolve: each build that changes the board replaces this
        /// with the result of RandomizeSingleBuilding and sends it as the new state.
        /// </summary>
        BoardData _boardData = TempServerMockBoardData.GenerateBoardData("20TilesSquare", false);
        /// <summary>
        /// Earliest Time.time at which Update may emit the next message; it starts at 0, so the
        /// first message comes on the first frame after the 20 second threshold.
        /// </summary>
        float _nextCommandTime;
        /// <summary>
        /// Landing outcome chosen for each fake move, with weights summing to 27; Destroy,
        /// EnterJail and None carry the largest weight of 5 each, leaving through the airport the
        /// smallest of 1.
        /// </summary>
        readonly ChanceTable<RealTimeLandingActionType> _moveActionChances = new ChanceTable<RealTimeLandingActionType>(new Dictionary<RealTimeLandingActionType, int> {
                                                                                                                                  {RealTimeLandingActionType.Damage, 3},
                                                                                                                                  {RealTimeLandingActionType.Destroy, 5},
                                                                                                                                  {RealTimeLandingActionType.DidLeaveThroughAirPort, 1},
                                                                                                                                  {RealTimeLandingActionType.EnterJail, 5},
                                                                                                                                  {RealTimeLandingActionType.IssueCop, 2},
                                                                                                                                  {RealTimeLandingActionType.Occupy, 4},
                                                                                                                                  {RealTimeLandingActionType.ReleaseBuilding, 2},
                                                                                                                                  {RealTimeLandingActionType.None, 5},
                                                                                                                          });

        /// <summary>
        /// Two equal weights; decides whether a jailed player leaves jail on a tick where its id is
        /// picked.
        /// </summary>
        readonly ChanceTable<bool> _coinToss = new ChanceTable<bool>(new Dictionary<bool, int>
                                                                     {
                                                                         {true, 1},
                                                                         {false, 1},
                                                                     });

        /// <summary>
        /// Filled in Awake with the message generators and their weights; each entry takes the
        /// chosen player id.
        /// </summary>
        readonly ChanceTable<Action<string>> _messageActionChances = new ChanceTable<Action<string>>();
        HashSet<string> _currentPlayerNumsOnBoard;
        /// <summary>
        /// Current tile per player id; a missing entry means the next move starts from tile 0.
        /// Values are bytes, so under default unchecked arithmetic the running sum wraps past 255.
        /// </summary>
        Dictionary<string, byte> _pathTileByPlayerId;

        /// <summary>
        /// Jail flag per player id, set by an EnterJail move and cleared by leaving jail or paying
        /// the fine.
        /// </summary>
        Dictionary<string, bool> _isInJail;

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

        protected void Awake()
        {
            // Weights 2, 3, 2 and 20 (total 27) make move messages the dominant kind of traffic.
            _messageActionChances.RegisterChance(ReceiveMockBuildMessage, 2);
            _messageActionChances.RegisterChance(ReceiveMockStealPiggyBankMessage, 3);
            _messageActionChances.RegisterChance(ReceiveRemotePlayerStoleCarrotKingMessage, 2);
            _messageActionChances.RegisterChance(ReceiveMockMoveMessage, 20);

            // Signals are created here rather than at declaration, so they stay null until Awake
            // has run.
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

            _currentPlayerNumsOnBoard = new HashSet<string>();
            _pathTileByPlayerId = new Dictionary<string, byte>();
            _isInJail = new Dictionary<string, bool>();
        }

        public void RegisterToBoardEvents(string publicPlayerId, string privatePlayerId, string boardId)
        {
            // Only logs; the board and player ids are not stored, and messages keep targeting
            // WILDCARD_BOARD_ID.
            JalsaVio.Log($"MOCK registered to board {boardId}");
        }

        public void Reset()
        {
        }

        string RandomizePlayerId()
        {
            // Random.Range with int arguments excludes the maximum, so ids run from RPID-0 to
            // RPID-49; with only 50 ids the same player recurs often, which lets tile and jail
            // state build up.
            return "RPID-" + Random.Range(0, 50);
        }

        bool IsPlayerOnBoard(string playerId)
        {
            return _currentPlayerNumsOnBoard.Contains(playerId);
        }

        void ReceiveRandomMessage()
        {
            var playerId = RandomizePlayerId();
            // A jailed id produces nothing else: on each pick it either leaves jail on an even
            // toss or the tick passes with no message.
            if (IsPlayerJailed(playerId))
            {
                if (_coinToss.Roll())
                {
                    ReceiveMockLeaveJailMessage(playerId);
                }

                return;
            }

            // A free id gets one generator drawn from the weighted table and receives that id.
            var action = _messageActionChances.Roll();
            action.Invoke(playerId);
        }

        string GenerateRandomName()
        {
            // Int Range(0, 3) yields 0, 1 or 2.
            var randomName = Random.Range(0, 3);
            switch (randomName)
            {
                case 0:
                    return "Alex P";
                case 1:
                    return "Dana R";
                case 2:
                    return "Omer L";
                default:
                    return "Chris K";
            }
        }

        bool IsPlayerJailed(string playerId)
        {
            // An id never seen before counts as free.
            return _isInJail.ContainsKey(playerId) && _isInJail[playerId];
        }

        void ReceiveMockStealPiggyBankMessage(string playerId)
        {
            // This theft carries zero score change and empty resource deltas.
            var boardOwnerScoreDelta = 0;
            var senderPlayerResourceDelta = new BKResource();
            var targetPlayerResourcesDelta = new BKResource();

            var message = new RemotePlayerStealPiggyBankMessage
                          {
                              Player = new BasePlayer
                                       {
                                           Name = GenerateRandomName(),
                                           Avatar = (byte) Random.Range(0, 3),
                                       },
                              SenderPublicPlayerId = playerId,
                              BoardOwnerScoreDelta = boardOwnerScoreDelta,
                              SenderPlayerResourceDelta = senderPlayerResourceDelta,
                              TargetPublicBoardId = WILDCARD_BOARD_ID,
                              TargetPlayerResourcesDelta = targetPlayerResourcesDelta,
                          };

            LogSentMessage(message);
            RemotePlayerStoleFromPiggyBank.Dispatch(message);
        }

        void ReceiveMockLeaveJailMessage(string playerId)
        {
            var boardOwnerScoreDelta = 0;

            var message = new RemotePlayerLeaveJailMessage
                          {
                              Player = new BasePlayer
                                       {
                                           Name = GenerateRandomName(),
                                           Avatar = (byte) Random.Range(0, 3),
                                       },
                              SenderPublicPlayerId = playerId,
                              BoardOwnerScoreDelta = boardOwnerScoreDelta,
                              TargetPublicBoardId = WILDCARD_BOARD_ID,
                          };
            // Leaving jail also sends the player back to tile 0 for its next move.
            _isInJail[playerId] = false;
            _pathTileByPlayerId[playerId] = 0;

            LogSentMessage(message);
            RemotePlayerLeftJail.Dispatch(message);
        }
        
        void ReceiveRemotePlayerStoleCarrotKingMessage(string playerId)
        {
            // The carrot king theft is fixed at 50 keys in the target's resource delta.
            var resources = new BKResource { Keys = 50 };
            var player = new BasePlayer
                         {
                             Name = GenerateRandomName(),
                             Avatar = (byte) Random.Range(0, 3),
                         };
            var message = new RemotePlayerStealCarrotKingMessage
                          {
                              SenderPublicPlayerId = playerId,
                              Player = player,
                              TargetPlayerResourcesDelta = resources,
                              TargetPublicBoardId = WILDCARD_BOARD_ID
                          };

            LogSentMessage(message);
            RemotePlayerStoleCarrotKing.Dispatch(message);
        }

        void ReceiveMockPayJailFineMessage(string playerId)
        {
            var boardOwnerScoreDelta = 0;
            // Clears the jail flag but, unlike leaving jail, keeps the player's stored tile.
            _isInJail[playerId] = false;

            var message = new RemotePlayerPayJailFineMessage
                          {
                              Player = new BasePlayer
                                       {
                                           Name = GenerateRandomName(),
                                           Avatar = (byte) Random.Range(0, 3),
                                       },
                              SenderPublicPlayerId = playerId,
                              BoardOwnerScoreDelta = boardOwnerScoreDelta,
                              TargetPublicBoardId = WILDCARD_BOARD_ID,
                          };

            LogSentMessage(message);
            RemotePlayerPaidJailFine.Dispatch(message);
        }

        void ReceiveMockBuildMessage(string playerId)
        {
            // Range(0, 4) gives 0 to 3, so values 0 and 1 make this true about half the time.
            var isBuilding = Random.Range(0, 4) < 2;
            BoardData newBoardState;
            if (isBuilding)
            {
                _boardData = TempServerMockBoardData.RandomizeSingleBuilding(_boardData);
                newBoardState = _boardData;
            }
            else
            {
                // Without a board change the message carries a null board state alongside the
                // random building data.
                newBoardState = null;
            }

            // Score delta runs 5 to 19; the building level below runs 1 to 3 and the index 0 to 9,
            // all drawn independently of the board change above.
            var boardOwnerScoreDelta = Random.Range(5, 20);
            var senderPlayerResourceDelta = new BKResource();

            var message = new OwnerBuiltBuildingMessage
                          {
                              NewBuildingData = new BuildingData
                                                {
                                                    Level = (byte) Random.Range(1, 4),
                                                    OccupiedBy = null,
                                                    IsDamaged = false,
                                                    SkinVariation = 1,
                                                    Type = BuildingType.Regular,
                                                },
                              BuildingIndex = (short) Random.Range(0, 10),
                              Player = new BasePlayer
                                       {
                                           Name = GenerateRandomName(),
                                           Avatar = (byte) Random.Range(0, 3),
                                       },
                              TargetPublicBoardId = WILDCARD_BOARD_ID,
                              SenderPublicPlayerId = playerId,
                              BoardOwnerScoreDelta = boardOwnerScoreDelta,
                              SenderPlayerResourceDelta = senderPlayerResourceDelta,
                              NewBoardState = newBoardState,
                          };

            LogSentMessage(message);
            BoardOwnerBuiltBuilding.Dispatch(message);
        }

        void LogSentMessage(BaseRemotePlayerMessage message)
        {
            // The logged text comes from the message's ToString.
            JalsaVio.Log($"Sending message: {message}");
        }

        void ReceiveMockMoveMessage(string playerId)
        {
            // Steps run 1 to 9, since the int maximum is exclusive.
            var stepCount = (byte) Random.Range(1, 10);
            RealTimeLandingActionType actionType;

            int boardOwnerScoreDelta = 0;

            var senderPlayerResourceDelta = new BKResource();

            actionType = _moveActionChances.Roll();

            // An id's first move, or its first after leaving through the airport, starts at tile
            // 0.
            if (!_pathTileByPlayerId.ContainsKey(playerId))
            {
                _pathTileByPlayerId[playerId] = 0;
            }

            // StartTile is read before the position advances, so it is where the move begins;
            // NewCopPosition is random in 0 to 14 whatever the landing action.
            var message = new RemotePlayerMoveMessage
                          {
                              Player = new BasePlayer
                                       {
                                           Avatar = (byte) Random.Range(0, 3),
                                           Name = GenerateRandomName(),
                                           AvatarSize = 1,
                                       },
                              StartTile = _pathTileByPlayerId[playerId],
                              SenderPublicPlayerId = playerId,
                              StepCount = stepCount,
                              ActionType = actionType,
                              NewCopPosition = (byte) Random.Range(0, 15),
                              BoardOwnerScoreDelta = boardOwnerScoreDelta,
                              SenderPlayerResourceDelta = senderPlayerResourceDelta,
                              TargetPublicBoardId = WILDCARD_BOARD_ID,
                          };


            LogSentMessage(message);
            RemotePlayerMoved.Dispatch(message);

            // Advanced only after dispatch, so listeners see the old tile: from tile 12 with 7
            // steps the message says 12 and the stored tile becomes 19.
            _pathTileByPlayerId[playerId] += stepCount;
            if (actionType == RealTimeLandingActionType.DidLeaveThroughAirPort)
            {
                // Leaving through the airport forgets the tile, so the next move starts again from
                // 0.
                _pathTileByPlayerId.Remove(playerId);
            }

            if (actionType == RealTimeLandingActionType.EnterJail)
            {
                // From now on this id only produces leave-jail attempts until it is freed.
                _isInJail[playerId] = true;
            }
        }

        void Update()
        {
            // No traffic during the first 20 seconds of play; after that, at most one message per
            // frame, spaced at least 0.5 seconds apart.
            if (Time.time > 20 && Time.time >= _nextCommandTime)
            {
                // Scheduling before generating means a listener that throws during dispatch does
                // not make the next frame try again at once.
                _nextCommandTime = Time.time + 0.5f;
                ReceiveRandomMessage();
            }
        }

        /// <summary>
        /// Connect, Disconnect and Reset do nothing; generation depends only on Update running.
        /// </summary>
        public void Connect()
        {
        }

        public void Disconnect()
        {
        }
    }
}
