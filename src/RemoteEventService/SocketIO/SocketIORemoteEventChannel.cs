/*
 * Wraps a BestHTTP Socket.IO SocketManager as a remote event channel. Connect builds a fresh
 * manager for Uri and registers OnEvent, which looks up the base class's handler collection by the
 * incoming event name and passes it the first argument as a JSON string. Send emits through the
 * same manager. The manager field is the only connection state: it is null before Connect and
 * after Disconnect.
 */
using System;
using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Events;
using BoardKings.Game.Communication;
using BoardKings.RemoteEventService.Generic;
using BoardKings.RemoteEventService.OpLogs;
using MideRel.Extensions;
using MideRel.Logs;

namespace BoardKings.RemoteEventService.SocketIO
{
    public class SocketIORemoteEventChannel : BaseRemoteEventChannel
    {
        public override event Action<RemotePlayerOplogMetadata> RemotePlayerOplogMetadataChanged;

        public readonly Uri Uri;

        private SocketManager _socketManager;

        public SocketIORemoteEventChannel(Uri uri)
        {
            Uri = uri;
        }

        public override void Connect()
        {
            // An Open or Opening manager is left alone; a manager in any other state is torn down
            // below and replaced.
            if (_socketManager != null)
            {
                if (_socketManager.State == SocketManager.States.Open ||
                    _socketManager.State == SocketManager.States.Opening)
                {
                    JalsaVio.Log("SocketIO already connected or is connecting", LogLevelType.Warn);
                    return;
                }
            }

            // Disconnect returns at once when no manager exists yet, so this is harmless on the
            // first Connect.
            Disconnect();

            JalsaVio.Log("Connecting to socketio service...");

            SocketOptions options = new SocketOptions();
            _socketManager = new SocketManager(Uri, options);
            _socketManager.Socket.On(SocketIOEventTypes.Event, OnEvent);
            _socketManager.Socket.On(SocketIOEventTypes.Connect, OnConnected);
            _socketManager.Open();
        }

        public override void Disconnect()
        {
            if (_socketManager == null)
            {
                return;
            }

            JalsaVio.Log("Disconnecting from socketio service.");

            // Only the Event listener is removed explicitly before closing; the Connect listener
            // stays on the manager that is being dropped.
            _socketManager.Socket.Off(SocketIOEventTypes.Event, OnEvent);
            _socketManager.Close();
            _socketManager = null;
        }

        private void OnEvent(Socket socket, Packet packet, params object[] args)
        {
            string eventName = packet
                .EventName;

            JalsaVio.Log("Event received via SocketIO: " + eventName);

            // A missing first argument, a non-string argument or an exception from a handler all
            // land in the catch, which logs the error with the raw packet payload and does not
            // rethrow.
            try
            {
                string json = (string) args[0];

                RemoteEventHandlerCollection handlers = GetHandlersForEvent(eventName);
                handlers.Handle(json);
            }
            catch (Exception exception)
            {
                string errorMessage =
                    string.Format("Failed to parse socketIO message:\n{0}\n{1}", 
                        exception.Message, packet.Payload);
                JalsaVio.Log(errorMessage, LogLevelType.Error);
            }
        }

        public override void Send(string eventName, params object[] parameters)
        {
            if (_socketManager == null)
            {
                JalsaVio.Log("Cannot send while no socket io client is connected", LogLevelType.Error);
                return;
            }

            _socketManager.EmitAll(eventName, parameters);
        }

        private void OnConnected(Socket socket, Packet packet, params object[] args)
        {
            JalsaVio.Log("SocketIO Connection established");
        }
    }
}
