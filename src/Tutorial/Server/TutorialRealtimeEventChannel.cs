/*
 * Acts as the realtime event channel during the tutorial, relaying messages raised by an
 * ITutorialEventProvider to the handlers of the "newboardmessage" event. Connect subscribes to the
 * provider and Disconnect unsubscribes; outgoing Send calls are dropped. Each relayed message is
 * wrapped in an envelope with a rising sequence number and serialized to JSON before handlers
 * receive it.
 */
using System;
using BoardKings.Game.Communication;
using BoardKings.RemoteEventService.Generic;
using BoardKings.RemoteEventService.Messages.Players;
using BoardKings.RemoteEventService.Messages.Players.Common;
using BoardKings.Timing;
using BoardKings.Tutorial.Server.Realtime;
using Newtonsoft.Json;

namespace BoardKings.Tutorial.Server
{
    public class TutorialRealtimeEventChannel : BaseRemoteEventChannel
    {
        /// <summary>
        /// First sequence number stamped on relayed messages; Disconnect does not reset the
        /// counter, so a reconnect continues from where it stopped.
        /// </summary>
        private const int DEFAULT_START_SEQUENCE_ID = 1000;
        private const string TUTORIAL_EVENT_NAME = "newboardmessage";

        private readonly ITutorialEventProvider _tutorialEventProvider;
        private AssemblyIgnoringTypedBinder _serializationBinder;

        public TutorialRealtimeEventChannel(ITutorialEventProvider eventProvider)
        {
            _tutorialEventProvider = eventProvider;
            _serializationBinder = new AssemblyIgnoringTypedBinder(false);
        }

        public override event Action<RemotePlayerOplogMetadata> RemotePlayerOplogMetadataChanged;

        #region connection management

        private bool _isConnected { get; set; }

        public override void Send(string eventName, params object[] parameters)
        {
            //no op for now
        }

        /// <summary>
        /// Throws if called twice without Disconnect, which keeps the same handler from being
        /// subscribed to the provider twice.
        /// </summary>
        public override void Connect()
        {
            if (_isConnected)
                throw new NotSupportedException("Already connected");

            _isConnected = true;
            _tutorialEventProvider.MessageReceived += OnMessageRecieved;
        }

        public override void Disconnect()
        {
            _isConnected = false;
            _tutorialEventProvider.MessageReceived -= OnMessageRecieved;
        }

        #endregion connection managagement

        #region tutorial server-to-client event impl

        private int _currentSequence = DEFAULT_START_SEQUENCE_ID;

        /// <summary>
        /// Drops messages while disconnected. The number is taken before serialization, so the
        /// first message carries 1000, the next 1001.
        /// </summary>
        private void OnMessageRecieved(BaseRemotePlayerMessage message)
        {
            if (_isConnected == false)
            {
                return;
            }

            var messageEnvelope = new MessageEnvelope
                {
                    Message = message,
                    SequenceNumber = _currentSequence,
                    UnixTimestamp = TimestampUtil.GetCurrentTimestampInTicks()
                };
            _currentSequence++;

            const string eventKey = TUTORIAL_EVENT_NAME;
            var handlers = GetHandlersForEvent(eventKey);

            // TypeNameHandling.Auto writes type names where the runtime type differs from the
            // declared one, so handlers can rebuild the concrete message; the binder controls how
            // those names are resolved.
            var json = JsonConvert.SerializeObject(messageEnvelope, Formatting.None, new JsonSerializerSettings
                {
                    TypeNameHandling = TypeNameHandling.Auto,
                    Binder = _serializationBinder
                });

            handlers.Handle(json);
        }

        #endregion tutorial server-to-client event impl
    }
}
