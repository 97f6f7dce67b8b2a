/*
 * Subscription hub for opened and closed actions on major UI and game events. Registration comes
 * in four forms, each with a list-of-actions and a single-action overload: chosen events, all
 * events, all events except some, and adding events to an existing token. The first three return a
 * string token, and UnregisterToAllEventsByToken removes whatever is held under it.
 * OnSomethingHappened reports an action on an event, and callbacks receive both the action and the
 * event.
 */
using System;
using System.Collections.Generic;

namespace BoardKings.Services
{
    public interface ISomethingBigHappenedService
    {
        string RegisterToSomethingBig(List<SomethingBigHappenedActionType> wantedActions, List<SomethingBigHappenedType> wantedEvents,
            Action<SomethingBigHappenedActionType, SomethingBigHappenedType> callback);

        string RegisterToAllEvents(List<SomethingBigHappenedActionType> wantedActions,
            Action<SomethingBigHappenedActionType, SomethingBigHappenedType> callback);

        string RegisterToAllEventsExceptSome(List<SomethingBigHappenedActionType> wantedActions, List<SomethingBigHappenedType> unWantedEvents,
            Action<SomethingBigHappenedActionType, SomethingBigHappenedType> callback);

        /// <summary>
        /// Returns nothing, so the token must come from one of the string-returning registration
        /// methods.
        /// </summary>
        void RegisterToMoreEventsOnSameToken(List<SomethingBigHappenedActionType> wantedActions, List<SomethingBigHappenedType> wantedEvents,
            Action<SomethingBigHappenedActionType, SomethingBigHappenedType> callback, string token);

        string RegisterToSomethingBig(SomethingBigHappenedActionType wantedAction, List<SomethingBigHappenedType> wantedEvents,
            Action<SomethingBigHappenedActionType, SomethingBigHappenedType> callback);

        string RegisterToAllEvents(SomethingBigHappenedActionType wantedAction,
            Action<SomethingBigHappenedActionType, SomethingBigHappenedType> callback);

        string RegisterToAllEventsExceptSome(SomethingBigHappenedActionType wantedAction, List<SomethingBigHappenedType> unWantedEvents,
            Action<SomethingBigHappenedActionType, SomethingBigHappenedType> callback);

        void RegisterToMoreEventsOnSameToken(SomethingBigHappenedActionType wantedAction, List<SomethingBigHappenedType> wantedEvents,
            Action<SomethingBigHappenedActionType, SomethingBigHappenedType> callback, string token);

        void UnregisterToAllEventsByToken(string token);

        void OnSomethingHappened(SomethingBigHappenedActionType somethingBigHappenedAction, SomethingBigHappenedType whatHappened);
    }
}
