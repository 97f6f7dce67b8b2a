/*
 * Bridges an IOpLogEventProvider into the remote event channel model. While connected, every
 * op-log entry the provider raises is passed as raw JSON to the handlers that
 * BaseRemoteEventChannel keeps for the fixed event name "newboardmessage". Each batch-finished
 * signal is re-raised as RemotePlayerOplogMetadataChanged. Connect has to come before any entry
 * can be dispatched, because it is what subscribes to the provider; Disconnect clears the flag and
 * detaches both subscriptions.
 */
using System;
using BoardKings.Game.Communication;
using BoardKings.RemoteEventService.Generic;
using MideRel.Extensions;
using MideRel.Logs;

namespace BoardKings.RemoteEventService.OpLogs
{
    public class GameServerOpLogEventChannel : BaseRemoteEventChannel
    {
        private const string OP_LOG_EVENT_NAME = "newboardmessage";
        
        private bool _isConnected { get; set; }
        public override event Action<RemotePlayerOplogMetadata> RemotePlayerOplogMetadataChanged;

        private readonly IOpLogEventProvider _opLogEventProvider;
        
        public GameServerOpLogEventChannel(IOpLogEventProvider eventProvider)
        {
            _opLogEventProvider = eventProvider;
        }

        public override void Send(string eventName, params object[] parameters)
        {
        }

        public override void Connect()
        {
            // A second Connect without a Disconnect in between only logs a warning, so the
            // provider's events are never subscribed twice.
            if (_isConnected)
            {
                JalsaVio.Log("GameServerOpLogEventService: Already connected", LogLevelType.Warn);
                return;
            }

            _isConnected = true;
            
            _opLogEventProvider.MessageDataReceived += OnOpLogEvent;
            _opLogEventProvider.MessageBulkFinishedProcessing += OnRemotePlayerOplogMetadataChanged;
        }

        public override void Disconnect()
        {
            _isConnected = false;
            
            _opLogEventProvider.MessageDataReceived -= OnOpLogEvent;
            _opLogEventProvider.MessageBulkFinishedProcessing -= OnRemotePlayerOplogMetadataChanged;
        }

        private void OnRemotePlayerOplogMetadataChanged(RemotePlayerOplogMetadata remotePlayerOplogMetadata)
        {
            RemotePlayerOplogMetadataChanged.SafeInvoke(remotePlayerOplogMetadata);
        }

        private void OnOpLogEvent(string json)
        {
            if (!_isConnected)
            {
                //In the middle of leaving channels
                return;
            }
            
            // Every entry is dispatched under this one name whatever its content, so all entries
            // reach the same handler collection.
            string eventName = OP_LOG_EVENT_NAME;
            RemoteEventHandlerCollection handlers = GetHandlersForEvent(eventName);
            handlers.Handle(json);
        }
    }
}
