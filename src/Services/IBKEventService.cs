/*
 * Publish-subscribe keyed by BKEventType: SubscribeHandler returns an int token that RemoveHandler
 * takes with the same event type; once defaults to false.
 */
using System;
using BoardKings.Types;

namespace BoardKings.Services
{
    public interface IBKEventService
    {
        void PublishEvent(BKEventType eventType);
        int SubscribeHandler(BKEventType eventType, Action eventHandler, bool once = false);
        void RemoveHandler(BKEventType eventType, int token);
        void CleanUp();
    }
}
