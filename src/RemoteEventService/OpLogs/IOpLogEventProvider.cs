/*
 * Turns a server response into oplog events: message data is raised as string events, and a
 * bulk-finished event carries RemotePlayerOplogMetadata.
 */
using System;
using BoardKings.RemoteEventService.Messages.Data;
using BoardKings.Game.Communication;

namespace BoardKings.RemoteEventService.OpLogs
{
    public interface IOpLogEventProvider
    {
        event Action<String> MessageDataReceived;
        event Action<RemotePlayerOplogMetadata> MessageBulkFinishedProcessing;
        void ProcessEventsFromResponse(BaseServerResponse response);
    }
}
