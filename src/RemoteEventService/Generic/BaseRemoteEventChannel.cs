using System;
using System.Collections.Generic;
using BoardKings.Game.Communication;

namespace BoardKings.RemoteEventService.Generic
{
    /// <summary>
    /// Provides handling of event handler registring, and hendlers invocation
    /// </summary>
    public abstract class BaseRemoteEventChannel : IRemoteEventChannel
    {
        /// <summary>
        /// A dictionary containing handlers collection for each event
        /// </summary>
        protected readonly Dictionary<string, RemoteEventHandlerCollection> _remoteEventHandlersByEvent;
        
        public BaseRemoteEventChannel()
        {            
            this._remoteEventHandlersByEvent = new Dictionary<string, RemoteEventHandlerCollection>();
        }

        /// <summary>
        /// Retrieves the list of handlers registered for an event. Crates a new list if needed.
        /// </summary>
        /// <param name="eventName">The name of the event to retrieve the handlers for</param>
        /// <returns>A list of event handlers registered for an event. Crates a new list if needed.</returns>
        protected RemoteEventHandlerCollection GetHandlersForEvent(string eventName)
        {
            RemoteEventHandlerCollection handlers;
            if (!_remoteEventHandlersByEvent.TryGetValue(eventName, out handlers))
            {
                handlers = new RemoteEventHandlerCollection();
                _remoteEventHandlersByEvent[eventName] = handlers;
            }
            return handlers;
        }

        #region IRemoteEventService implementation
        /// <see cref="BoardKings.RemoteEventService.Generic.IRemoteEventChannel.Connect"/>
        public abstract void Connect();

        /// <see cref="BoardKings.RemoteEventService.Generic.IRemoteEventChannel.Disconnect"/>
        public abstract void Disconnect();

        /// <see cref="BoardKings.RemoteEventService.Generic.IRemoteEventChannel.Send"/>
        public abstract void Send(string eventName, params object[] parameters);
        
        /// <see cref="BoardKings.RemoteEventService.Generic.IRemoteEventChannel.RegisterHandler"/>
        public virtual void RegisterHandler(string eventName, IRemoteEventHandler eventHandler)
        {
            var handlers = GetHandlersForEvent(eventName);
            // The same handler can be added twice and would then be invoked twice per message.
            handlers.Add(eventHandler);
        }

        /// <see cref="BoardKings.RemoteEventService.Generic.IRemoteEventChannel.UnregisterHandler"/>
        public virtual void UnregisterHandler(string eventName, IRemoteEventHandler eventHandler)
        {
            var handlers = GetHandlersForEvent(eventName);
            // Removes only one occurrence; an unregistered handler is ignored, though its event
            // entry is still created.
            handlers.Remove(eventHandler);
        }

        /// <see cref="BoardKings.RemoteEventService.Generic.IRemoteEventChannel.UnregisterAllHandlers"/>
        public virtual void UnregisterAllHandlers()
        {
            foreach (var eventHandlers in _remoteEventHandlersByEvent.Values)
            {
                // Each collection is emptied before the map is cleared, so any reference to it
                // held elsewhere also stops invoking handlers.
                eventHandlers.Clear();
            }
            this._remoteEventHandlersByEvent.Clear();
        }
        
        public abstract event Action<RemotePlayerOplogMetadata> RemotePlayerOplogMetadataChanged;

        #endregion
    }
}
