/*
 * Keeps an ordered list of parameterless callbacks that Publish invokes in subscription order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace DRATEREX.Base.EventAggregator
{
    public abstract partial class DPBaseEventBase
    {
        public delegate void EventAction();

        private List<EventAction> _subscriptions = new List<EventAction>();

        public void Subscribe(EventAction action)
        {
            // Duplicates are kept, so an action subscribed twice runs twice per Publish.
            _subscriptions.Add(action);
        }

        public void Unsubscribe(EventAction action)
        {
            // Drops only the first matching entry; an unknown action leaves the list unchanged.
            _subscriptions.Remove(action);
        }

        public void Publish()
        {
            // Count is re-read each pass, so actions added during Publish also run; a removal
            // during Publish shifts later entries and can skip one.
            for (int i = 0; i < _subscriptions.Count; i++)
            {
                _subscriptions[i]();
            }
        }
    }
}
