using System.Collections.Generic;

namespace DRATEREX.Base.EventAggregator
{
    /// <summary>
    /// Main <see cref="DPBaseEventBase{TPayload}"/>, allowing subscribtion and publishing based on types
    /// </summary>
    /// <typeparam name="TPayload"> The type of the argument the events uses </typeparam>
    public abstract partial class DPBaseEventBase<TPayload>
    {
        private List<EventAction> _subscriptions = new List<EventAction>();

        public void Subscribe(EventAction action)
        {
            _subscriptions.Add(action);
        }

        public void Unsubscribe(EventAction action)
        {
            _subscriptions.Remove(action);
        }

        public void Publish(TPayload payload)
        {
            for (int i = 0; i < _subscriptions.Count; i++)
            {
                _subscriptions[i](payload);
            }
        }

        public delegate void EventAction(TPayload args);
    }
}
