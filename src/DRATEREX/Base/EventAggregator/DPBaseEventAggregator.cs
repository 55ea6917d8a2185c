/*
 * Keeps one shared instance per event type in a static dictionary, so every caller of GetEvent for
 * the same type gets the same object.
 */
using System;
using System.Collections.Generic;

namespace DRATEREX.Base.EventAggregator
{
    public static class DPBaseEventAggregator
    {
        private static Dictionary<Type, object> _events = new Dictionary<Type, object>();

        /// <summary>
        /// The first request for a type creates and stores the event; later requests cast the
        /// stored object back.
        /// </summary>
        public static TEventType GetEvent<TEventType>() where TEventType : new()
        {
            object internalEvent = null;
            if (_events.TryGetValue(typeof(TEventType), out internalEvent) == false)
            {
                TEventType newEvent = new TEventType();
                _events[typeof(TEventType)] = newEvent;
                return newEvent;
            }

            return (TEventType)internalEvent;
        }
    }
}
