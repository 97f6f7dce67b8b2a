/*
 * Named-event channel to a remote endpoint: handlers are registered and unregistered per event
 * name, events are sent with any number of parameters, and oplog metadata changes are raised as an
 * event.
 */
using System;
using BoardKings.Game.Communication;
using BoardKings.RemoteEventService.OpLogs;

namespace BoardKings.RemoteEventService.Generic
{
    public interface IRemoteEventChannel
    {
        event Action<RemotePlayerOplogMetadata> RemotePlayerOplogMetadataChanged;

        void RegisterHandler(string eventName, IRemoteEventHandler eventHandler);

        void UnregisterHandler(string eventName, IRemoteEventHandler eventHandler);

        void UnregisterAllHandlers();

        void Send(string eventName, params object[] parameters);
        void Connect();
        void Disconnect();
    }
}
