/*
 * Events API: EventVisibility marks events as hidden or revealed. IEventsClient fetches all
 * events, or one by id, from a chosen DataSource and reports through callbacks. It also increments
 * an event by an unsigned step count.
 */
using System;
using System.Collections.Generic;
using GooglePlayGames.Native.PInvoke;

namespace GooglePlayGames.BasicApi.Events
{
    public enum EventVisibility
    {
        Hidden = 1,
        Revealed = 2
    }

    public interface IEventsClient
    {
        void FetchAllEvents(DataSource source,
            Action<ResponseStatus, List<IEvent>> callback);

        void FetchEvent(DataSource source, string eventId,
            Action<ResponseStatus, IEvent> callback);

        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
