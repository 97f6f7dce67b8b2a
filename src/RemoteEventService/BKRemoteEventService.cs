/*
 * Receives board event messages from one or more remote channels and re-raises each one as a typed
 * Strange signal, in sequence order. It passes on only messages for the registered board that are
 * newer than the last applied oplog sequence. Each channel hands raw JSON to one shared handler,
 * which rejects any $type that does not bind to a BoardKings type, deserializes a MessageEnvelope
 * and passes it to HandleMessage. HandleMessage filters the envelope and enqueues it in
 * BKRemoteMessageQueue, whose MessagesDispatched event calls DispatchMessage for each in-order
 * envelope; DispatchMessage fires the matching signal and then advances the stored oplog metadata.
 * Channels can also report metadata directly, which marks that sequence as skipped in the queue
 * and forcibly replaces the stored value. Connect must run before messages can arrive, and
 * RegisterToBoardEvents sets the board id that the filter compares against.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Game;
using BoardKings.Game.Communication;
using BoardKings.RemoteEventService.Generic;
using BoardKings.RemoteEventService.Messages.Data;
using BoardKings.RemoteEventService.Messages.Players;
using BoardKings.RemoteEventService.OpLogs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using strange.extensions.signal.impl;
using UnityEngine;
using MideRel.Extensions;
using MideRel.Logs;

namespace BoardKings.RemoteEventService
{
    public class BKRemoteEventService : IBKRemoteEventService
    {
        private const string LOGGER_PREFIX = "BKRemoteEventService";
        private const string SERVER_MESSAGE_NAMESPACE1 = "DataObjects.Messages.";
        private const string SERVER_MESSAGE_NAMESPACE2 = "CommonObjects.Messages.";
        private const string CLIENT_MESSAGE_NAMESPACE = "BoardKings.RemoteEventService.Messages.Players.";
        /// <summary>
        /// Event name under which every channel delivers board messages to the shared handler; both
        /// registration and removal use it.
        /// </summary>
        public const string DEFAULT_MESSAGE_TYPE = "newboardmessage";
        /// <summary>
        /// Event name that RegisterToBoardEvents sends on each channel, followed by the public
        /// player id, the board id and the private player id, in that order.
        /// </summary>
        public const string CLIENT_REGISTER_TO_BOARD_EVENTS_MESSAGE_TYPE = "joinboard";
        /// <summary>
        /// Shared by every handler instance: it resolves $type names during deserialization and
        /// checks them beforehand in HasOnlyGameTypes.
        /// </summary>
        private static readonly AssemblyIgnoringTypedBinder _serializationBinder;

        private readonly IRemoteEventChannel[] _channels;
        /// <summary>
        /// One handler instance is registered on every channel, so UnregisterHandler can remove it
        /// by reference.
        /// </summary>
        private readonly IRemoteEventHandler _remoteEventHandler;
        /// <summary>
        /// Reset and RegisterToBoardEvents clear this queue but keep the same instance, so the
        /// MessagesDispatched subscription survives them.
        /// </summary>
        private BKRemoteMessageQueue _messageQueue;
        /// <summary>
        /// Highest applied sequence and its timestamp; HandleMessage drops envelopes at or below
        /// its SequenceNumber, and while it is null no envelope is dropped on sequence.
        /// </summary>
        private RemotePlayerOplogMetadata _lastRemotePlayerOplogMetadata;
        /// <summary>
        /// Null until RegisterToBoardEvents runs, so until then only messages whose target board is
        /// null or "MockBoardId" pass IsBoardIdMismatch.
        /// </summary>
        private string _currentRegisterdBoardId;

        public BKRemoteEventService(params IRemoteEventChannel[] remoteEventServices)
        {
            // With no channels the service is still built, but Connect and RegisterToBoardEvents
            // contact nothing and no messages arrive.
            if (remoteEventServices.Length == 0)
            {
                JalsaVio.Log("BKRemoteEventServiceAt least one event service is required - async messages service will not function", LogLevelType.Warn);
            }

            _channels = remoteEventServices;
            // Binds the envelope type to HandleMessage; JSON from every channel reaches
            // HandleMessage through BKRemoteEventHandler.Handle.
            _remoteEventHandler = new BKRemoteEventHandler<MessageEnvelope>(HandleMessage);
            _messageQueue = new BKRemoteMessageQueue();

            RemotePlayerMoved = new Signal<RemotePlayerMoveMessage>();
            BoardOwnerBuiltBuilding = new Signal<OwnerBuiltBuildingMessage>();
            BoardOwnerIssuedCop = new Signal<IssueCopMessage>();
            RemotePlayerLeftJail = new Signal<RemotePlayerLeaveJailMessage>();
            RemotePlayerStoleFromPiggyBank = new Signal<RemotePlayerStealPiggyBankMessage>();
            RemotePlayerPoliceRefresh = new Signal<PoliceRefreshMessage>();
            RemotePlayerPaidJailFine = new Signal<RemotePlayerPayJailFineMessage>();
            RemotePlayerStoleCarrotKing = new Signal<RemotePlayerStealCarrotKingMessage>();

            RemotePlayerCreated = new Signal<string, Transform>();
            RemotePlayerDisposed = new Signal<string, Transform>();
        }

        static BKRemoteEventService()
        {
            // The server serializes the messages with special type name including the dll name that the message belongs to.
            // For example: CommonObjects.Messages.Players.RemotePlayerMoveMessage, CommonObjects, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null
            // To make polymorphic deserialization work, we need to register a translation doing two things:
            // 1) Strip the dll information.
            // 2) Translate the server messages namespace to the client messages namespace.

            _serializationBinder = new AssemblyIgnoringTypedBinder(false);
            _serializationBinder.RegisterNamespaceTranslation(SERVER_MESSAGE_NAMESPACE1, CLIENT_MESSAGE_NAMESPACE);
            _serializationBinder.RegisterNamespaceTranslation(SERVER_MESSAGE_NAMESPACE2, CLIENT_MESSAGE_NAMESPACE);
        }

        public Signal<RemotePlayerMoveMessage> RemotePlayerMoved { get; private set; }
        public Signal<OwnerBuiltBuildingMessage> BoardOwnerBuiltBuilding { get; private set; }
        public Signal<IssueCopMessage> BoardOwnerIssuedCop { get; private set; }
        public Signal<RemotePlayerLeaveJailMessage> RemotePlayerLeftJail { get; private set; }
        public Signal<RemotePlayerPayJailFineMessage> RemotePlayerPaidJailFine { get; private set; }
        public Signal<PoliceRefreshMessage> RemotePlayerPoliceRefresh { get; private set; }
        public Signal<RemotePlayerStealPiggyBankMessage> RemotePlayerStoleFromPiggyBank { get; private set; }
        public Signal<RemotePlayerStealCarrotKingMessage> RemotePlayerStoleCarrotKing { get; private set; }
        public Signal<string, Transform> RemotePlayerCreated { get; private set; }
        public Signal<string, Transform> RemotePlayerDisposed { get; private set; }


        public event Action MessageDispatchFailedDueToMissingSequenceNumbers;
        public event Action<RemotePlayerOplogMetadata> RemotePlayerOplogMetadataChanged;

        /// <summary>
        /// Empties the queue, including its skipped numbers, and forces the metadata to sequence 0
        /// at time 0, which raises RemotePlayerOplogMetadataChanged; from then on, envelopes
        /// numbered 0 or lower are dropped.
        /// </summary>
        public void Reset()
        {
            _messageQueue.Clear();
            ZeroOpLogSequence();
        }

        /// <summary>
        /// Sends the join message on every channel, then clears the queue so that the next envelope
        /// becomes its new base and is dispatched at once. The oplog metadata is not reset, so
        /// envelopes at or below the last applied sequence are still dropped.
        /// </summary>
        public void RegisterToBoardEvents(string publicPlayerId, string privatePlayerId, string boardId)
        {
            foreach (IRemoteEventChannel remoteEventService in _channels)
            {
                remoteEventService.Send(CLIENT_REGISTER_TO_BOARD_EVENTS_MESSAGE_TYPE,
                    publicPlayerId, boardId, privatePlayerId);
            }
            _messageQueue.Clear();

            _currentRegisterdBoardId = boardId;
        }

        /// <summary>
        /// Disconnect runs first so that repeated Connect calls never subscribe the handlers twice,
        /// and the handlers are registered before any channel connects.
        /// </summary>
        public void Connect()
        {
            Disconnect();
            RegisterHandlers();

            foreach (IRemoteEventChannel _remoteEventService in _channels)
            {
                _remoteEventService.Connect();
            }
        }

        /// <summary>
        /// Channels disconnect before the handlers are removed; removing the queue delegate when it
        /// is not subscribed does nothing.
        /// </summary>
        public void Disconnect()
        {
            foreach (IRemoteEventChannel _remoteEventService in _channels)
            {
                _remoteEventService.Disconnect();
            }
            UnregisterHandlers();
        }

        /// <summary>
        /// The queue supplies these envelopes already in sequence order, and each is dispatched in
        /// list order.
        /// </summary>
        private void OnMessageQueueDispatch(List<MessageEnvelope> dispatchedMessages)
        {
            foreach (MessageEnvelope message in dispatchedMessages)
            {
                DispatchMessage(message);
            }
        }

        /// <summary>
        /// Force is needed because 0 is normally below the stored sequence, and a non-forced set
        /// would ignore it.
        /// </summary>
        private void ZeroOpLogSequence()
        {
            RemotePlayerOplogMetadata remotePlayerOplogMetadata = new RemotePlayerOplogMetadata
            {
                SequenceNumber = 0,
                UnixTime = 0
            };
            SetRemoteOpLogMetadata(remotePlayerOplogMetadata, true);
        }

        /// <summary>
        /// Each call adds another subscription, so it must stay paired with UnregisterHandlers.
        /// </summary>
        private void RegisterHandlers()
        {
            _messageQueue.MessagesDispatched += OnMessageQueueDispatch;
            foreach (IRemoteEventChannel _remoteEventService in _channels)
            {
                _remoteEventService.RegisterHandler(DEFAULT_MESSAGE_TYPE, _remoteEventHandler);
                _remoteEventService.RemotePlayerOplogMetadataChanged += OnSubServiceUpdatesRemotePlayerOpLogMetadata;
            }
        }

        private void UnregisterHandlers()
        {
            foreach (IRemoteEventChannel _remoteEventService in _channels)
            {
                _remoteEventService.UnregisterHandler(DEFAULT_MESSAGE_TYPE, _remoteEventHandler);
                _remoteEventService.RemotePlayerOplogMetadataChanged -= OnSubServiceUpdatesRemotePlayerOpLogMetadata;
            }
            _messageQueue.MessagesDispatched -= OnMessageQueueDispatch;
        }

        /// <summary>
        /// With 12 stored, envelopes 12 and 11 are dropped and 13 passes; the check is false while
        /// no metadata is stored.
        /// </summary>
        private bool IsSequenceMismatch(MessageEnvelope message)
        {
            return _lastRemotePlayerOplogMetadata != null && message.SequenceNumber <= _lastRemotePlayerOplogMetadata.SequenceNumber;
        }

        /// <summary>
        /// Besides the registered board, any message that targets the literal "MockBoardId" is
        /// accepted.
        /// </summary>
        private bool IsBoardIdMismatch(MessageEnvelope messageEnvenlope)
        {
            return messageEnvenlope.Message.TargetPublicBoardId != _currentRegisterdBoardId && messageEnvenlope.Message.TargetPublicBoardId != "MockBoardId";
        }

        /// <summary>
        /// Runs the board filter, then the sequence filter, then the queue; enqueueing may dispatch
        /// synchronously through OnMessageQueueDispatch before it returns.
        /// </summary>
        private void HandleMessage(MessageEnvelope messageEnvelope)
        {
            if (IsBoardIdMismatch(messageEnvelope))
            {
                JalsaVio.Log("Discarding event message due to incorrect board id: " + messageEnvelope.Message.TargetPublicBoardId);
                return;
            }

            if (IsSequenceMismatch(messageEnvelope))
            {
                JalsaVio.Log("Discarding event message due to incorrect sequence number: " + messageEnvelope.SequenceNumber);
                return;
            }

            _messageQueue.EnqueueMessage(messageEnvelope);
            // Envelopes left in the queue mean a gap. For example, with 5 dispatched and 7 queued,
            // 6 is reported missing unless it was skipped, and the event is raised on every such
            // arrival until the gap fills.
            if (_messageQueue.QueueSize > 0)
            {
                var missingSequenceNumbers = _messageQueue.GetMissingSequenceNumbers();
                if (! missingSequenceNumbers.IsNullOrEmpty())
                {
                    var logBuilder = new System.Text.StringBuilder();
                    foreach (var sequenceNumber in missingSequenceNumbers)
                    {
                        logBuilder.Append(sequenceNumber + " ");
                    }
                    JalsaVio.Log("Still waiting for messages with sequences {0}", LogLevelType.Warn, logBuilder);
                    MessageDispatchFailedDueToMissingSequenceNumbers.SafeInvoke();
                }
            }
        }

        /// <summary>
        /// Routes each message by runtime type to its signal; an unknown or null message throws
        /// before the metadata is touched, so its sequence is not recorded.
        /// </summary>
        private void DispatchMessage(MessageEnvelope messageEnvelope)
        {
            if (messageEnvelope.Message is RemotePlayerMoveMessage)
            {
                RemotePlayerMoved.Dispatch(messageEnvelope.Message as RemotePlayerMoveMessage);
            }
            else if (messageEnvelope.Message is OwnerBuiltBuildingMessage)
            {
                BoardOwnerBuiltBuilding.Dispatch(messageEnvelope.Message as OwnerBuiltBuildingMessage);
            }
            else if (messageEnvelope.Message is IssueCopMessage)
            {
                BoardOwnerIssuedCop.Dispatch(messageEnvelope.Message as IssueCopMessage);
            }
            else if (messageEnvelope.Message is RemotePlayerLeaveJailMessage)
            {
                RemotePlayerLeftJail.Dispatch(messageEnvelope.Message as RemotePlayerLeaveJailMessage);
            }
            else if (messageEnvelope.Message is RemotePlayerStealPiggyBankMessage)
            {
                RemotePlayerStoleFromPiggyBank.Dispatch(messageEnvelope.Message as RemotePlayerStealPiggyBankMessage);
            }
            else if (messageEnvelope.Message is RemotePlayerStealCarrotKingMessage)
            {
                RemotePlayerStoleCarrotKing.Dispatch(messageEnvelope.Message as RemotePlayerStealCarrotKingMessage);
            }
            else if (messageEnvelope.Message is RemotePlayerPayJailFineMessage)
            {
                RemotePlayerPaidJailFine.Dispatch(messageEnvelope.Message as RemotePlayerPayJailFineMessage);
            }
            else if (messageEnvelope.Message is PoliceRefreshMessage)
            {
                RemotePlayerPoliceRefresh.Dispatch(messageEnvelope.Message as PoliceRefreshMessage);
            }
            else
            {
                throw new NotSupportedException("Cannot handle message of type " + (messageEnvelope.Message != null ? messageEnvelope.Message.GetType() : messageEnvelope.GetType()));
            }

            // This set is not forced, so an envelope older than the stored sequence leaves the
            // metadata unchanged; an equal one still replaces it and raises the change event.
            RemotePlayerOplogMetadata remotePlayerOplogMetadata = new RemotePlayerOplogMetadata
            {
                UnixTime = messageEnvelope.UnixTimestamp,
                SequenceNumber = messageEnvelope.SequenceNumber
            };
            SetRemoteOpLogMetadata(remotePlayerOplogMetadata, false);            
        }

        /// <summary>
        /// A channel's report marks its sequence as handled in the queue, so that number is not
        /// awaited as missing, and then overwrites the stored value even if it is lower. The skip
        /// runs first, so any envelopes it releases are dispatched before the forced set; a null
        /// report changes nothing.
        /// </summary>
        private void OnSubServiceUpdatesRemotePlayerOpLogMetadata(RemotePlayerOplogMetadata remotePlayerOplogMetadata)
        {
            if (remotePlayerOplogMetadata != null)
            {
                _messageQueue.SkipSequenceNumber(remotePlayerOplogMetadata.SequenceNumber);
            }            
            SetRemoteOpLogMetadata(remotePlayerOplogMetadata, true);
        }

        /// <summary>
        /// Stores a new instance, so later changes to the passed object do not reach the stored
        /// one. Without force, only a strictly lower sequence is rejected: with 8 stored, a new 8
        /// is accepted and raises the event again, while 7 is ignored.
        /// </summary>
        private void SetRemoteOpLogMetadata(RemotePlayerOplogMetadata remotePlayerOplogMetadata, bool force = false)
        {
            if (remotePlayerOplogMetadata == null)
            {
                return;
            }

            var newSequenceNumber = remotePlayerOplogMetadata.SequenceNumber;
            var newUnixTime = remotePlayerOplogMetadata.UnixTime;
            if (!force && _lastRemotePlayerOplogMetadata != null && _lastRemotePlayerOplogMetadata.SequenceNumber > newSequenceNumber)
            {
                return;
            }

            _lastRemotePlayerOplogMetadata = new RemotePlayerOplogMetadata
            {
                SequenceNumber = newSequenceNumber,
                UnixTime = newUnixTime
            };
            JalsaVio.Log("Setting new OPLog sequence: " + newSequenceNumber, LogLevelType.Log);

            RemotePlayerOplogMetadataChanged.SafeInvoke(_lastRemotePlayerOplogMetadata);   
        }
        
        /// <summary>
        /// Turns a channel's raw JSON into T and hands it to the callback, but only after checking
        /// every type name embedded in the JSON.
        /// </summary>
        private class BKRemoteEventHandler<T> : IRemoteEventHandler
            where T : class
        {
            private readonly Action<T> _callback;
            private string _eventType;

            public BKRemoteEventHandler(Action<T> callback)
            {
                _callback = callback;
                // Used only to name the type in the receive log.
                _eventType = typeof(T).ToString();
            }

            public void Handle(string data)
            {
                // The JSON is parsed twice, once here for the check and again by
                // DeserializeObject; malformed JSON throws from JToken.Parse.
                if (!HasOnlyGameTypes(JToken.Parse(data)))
                {
                    JalsaVio.Log("Discarding event message with unsupported type", LogLevelType.Warn);
                    return;
                }

                // With TypeNameHandling.Auto, the $type entries choose the concrete classes, which
                // is how an envelope's abstract Message field gets a concrete message; the shared
                // binder resolves those names.
                T model = JsonConvert.DeserializeObject<T>(data, new JsonSerializerSettings
                {
                    TypeNameHandling = TypeNameHandling.Auto,
                    Binder = _serializationBinder
                });

                JalsaVio.Log("Received message: {0}", LogLevelType.Log, _eventType);
                _callback.SafeInvoke(model);
            }

            private static bool HasOnlyGameTypes(JToken token)
            {
                // A bare value such as a string or a number has no properties, and so no type
                // names to check.
                var container = token as JContainer;
                if (container == null)
                {
                    return true;
                }

                // Descendants covers every level of nesting, so a $type deep inside a list is
                // checked too.
                foreach (var property in container.Descendants().OfType<JProperty>())
                {
                    if (property.Name != "$type")
                    {
                        continue;
                    }
                    if (property.Value.Type != JTokenType.String)
                    {
                        return false;
                    }

                    string fullName = (string)property.Value;
                    // Finds the first comma outside square brackets, which separates the type name
                    // from the assembly; commas inside generic arguments are passed over. For
                    // example, "A.List[[A.Item, Lib]], Core" splits into "A.List[[A.Item, Lib]]"
                    // and "Core".
                    int depth = 0;
                    int split = -1;
                    for (int i = 0; i < fullName.Length && split < 0; i++)
                    {
                        char c = fullName[i];
                        if (c == '[') depth++;
                        else if (c == ']') depth--;
                        else if (c == ',' && depth == 0) split = i;
                    }

                    string typeName = split < 0 ? fullName.Trim() : fullName.Substring(0, split).Trim();
                    // With no comma there is no assembly part, and the binder receives null for
                    // it.
                    string assemblyName = split < 0 ? null : fullName.Substring(split + 1).Trim();
                    Type type = _serializationBinder.BindToType(assemblyName, typeName);
                    // Any name that fails to bind, or binds outside a namespace starting with
                    // "BoardKings.", rejects the whole message; the ordinal comparison makes the
                    // prefix check case-sensitive.
                    if (type == null || type.Namespace == null || !type.Namespace.StartsWith("BoardKings.", StringComparison.Ordinal))
                    {
                        return false;
                    }
                }
                return true;
            }
        }
    }
}
