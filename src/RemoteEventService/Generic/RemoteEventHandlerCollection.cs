/*
 * Lists the handlers for one event name and passes each JSON string to every handler in insertion
 * order; a handler that throws stops the rest.
 */
using System.Collections.Generic;

namespace BoardKings.RemoteEventService.Generic
{
    public class RemoteEventHandlerCollection : List<IRemoteEventHandler>
    {
        public RemoteEventHandlerCollection() : base()
        {            
        }

        public void Handle(string json)
        {
            foreach (IRemoteEventHandler handler in this)
            {
                handler.Handle(json);
            }
        }
    }
}
