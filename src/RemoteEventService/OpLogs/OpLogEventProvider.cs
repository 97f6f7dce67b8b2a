/*
 * Turns a server response into op-log events: each missing entry string is raised through
 * MessageDataReceived in list order, then MessageBulkFinishedProcessing is raised once with the
 * response's most recent metadata.
 */
using System;
using BoardKings.Game.Communication;
using MideRel.Extensions;

namespace BoardKings.RemoteEventService.OpLogs
{
    public class OpLogEventProvider : IOpLogEventProvider
    {
        public event Action<string> MessageDataReceived;
        public event Action<RemotePlayerOplogMetadata> MessageBulkFinishedProcessing;
        
        public void ProcessEventsFromResponse(BaseServerResponse response)
        {
            if (response == null)
            {
                return;
            }
            
            // A null entry list still raises the bulk-finished event below; only a null response
            // skips both events.
            if (response.ClientMissingOpLogEntries != null)
            {
                foreach (string opLogEntry in response.ClientMissingOpLogEntries)
                {
                    MessageDataReceived.SafeInvoke(opLogEntry);
                }
            }
            
            MessageBulkFinishedProcessing.SafeInvoke(response.MostRecentOplogMetadata);
        }
    }
}
