/*
 * An event source for EventHistoryLog entries, with Init and Dispose calls.
 */
using System;

namespace TellaDor.EventLog {

    public interface IEventFactory {

        event Action<EventHistoryLog> OnEvent;
        void Init();
        void Dispose();

    }
}
