/*
 * In-process publish and subscribe service keyed by BKEventType. SubscribeHandler stores a handler
 * with a token taken from a counter. PublishEvent runs an event's handlers in subscription order
 * and drops the once-only ones afterwards, and RemoveHandler drops one by token. PostConstruct
 * hooks CleanUp to the context-destroyed signal, which empties every list.
 */
using System;
using System.Collections.Generic;
using BoardKings.Types;
using BoardKings.Utils.StrangeIoc.ApplicationLifecycle.Signals;
using MideRel.Extensions;

namespace BoardKings.Services {
    public class BKEventService : IBKEventService {

        private readonly Dictionary<BKEventType, List<BKEventData>> _eventMap = new Dictionary<BKEventType, List<BKEventData>>();
        /// <summary>
        /// Static, so tokens are unique across all instances and event types: the first
        /// subscription anywhere gets 1, the next gets 2, and CleanUp never resets the counter.
        /// </summary>
        private static int _tokenCounter = 1;

        [Inject]
        public ContextBeingDestroyedSignal ContextBeingDestroyedSignal { get; private set; }

        [PostConstruct]
        public void PostConstruct() {
            ContextBeingDestroyedSignal.AddOnce(CleanUp);
        }

        public void PublishEvent(BKEventType eventType) {

            List<BKEventData> subscribers;
            if (!_eventMap.TryGetValue(eventType, out subscribers)) {
                return;
            }
            // Once-only entries are removed after the loop, because removing from subscribers
            // inside the foreach would invalidate its enumerator. For the same reason, a handler
            // must not subscribe to or remove from this event type while it is being published.
            List<BKEventData> emptyOnceSubscribers = new List<BKEventData>();
            foreach (BKEventData eventData in subscribers) {
                eventData.EventHandler.SafeInvoke();
                if (eventData.Once) {
                    emptyOnceSubscribers.Add(eventData);
                }
            }
            foreach (BKEventData eventData in emptyOnceSubscribers) {
                subscribers.Remove(eventData);
            }
        }

        public int SubscribeHandler(BKEventType eventType, Action eventHandler, bool once = false) {

            if (!_eventMap.ContainsKey(eventType)) {
                _eventMap.Add(eventType, new List<BKEventData>());
            }
            _eventMap[eventType].Add(new BKEventData() {
                EventHandler =  eventHandler,
                Once = once,
                Token = _tokenCounter
            });

            // Returns the token just stored and then advances the counter; subscribing the same
            // Action twice yields two entries with different tokens.
            return _tokenCounter++;
        }

        public void RemoveHandler(BKEventType eventType, int token) {

            List<BKEventData> subscribers;
            if (!_eventMap.TryGetValue(eventType, out subscribers)) {
                return;
            }

            // Only the first entry with this token is removed; an unknown token or event type
            // leaves everything unchanged.
            BKEventData eventDataToRemove = null;
            foreach (BKEventData eventData in subscribers) {
                if (eventData.Token == token) {
                    eventDataToRemove = eventData;
                    break;
                }
            }
            if (eventDataToRemove != null) {
                subscribers.Remove(eventDataToRemove);
            }
        }

        public void CleanUp() {
            foreach (KeyValuePair<BKEventType, List<BKEventData>> pair in _eventMap) {
                pair.Value.Clear();
            }
            _eventMap.Clear();
        }

        public class BKEventData {
            public Action EventHandler { get; set; }
            public bool Once { get; set; }
            public int Token { get; set; }
        }
    }
}
