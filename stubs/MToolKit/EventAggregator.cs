// Stand-in for MToolKit's event aggregator, which no registry serves: one process-wide
// aggregator per event type, delivering each Publish to every handler added to Event.
using System;

namespace MToolKit.MVVM.Framework
{
    public class EventAggregator<T> where T : EventArgs
    {
        private static readonly EventAggregator<T> instance = new EventAggregator<T>();

        public static EventAggregator<T> Instance
        {
            get { return instance; }
        }

        public event EventHandler<T> Event;

        public void Publish(object sender, T e)
        {
            this.Event?.Invoke(sender, e);
        }
    }
}
