/*
 * Carries the array given to an Add or Remove call to that collection's event handlers.
 */
using System;

namespace Zaldato.XML.ProcessData
{
    public class EventArgDevice<T> : EventArgs
    {
        public EventArgDevice(T[] adapters)
        {
            Adapters = adapters;
        }

        public T[] Adapters
        {
            get;
            private set;
        }
    }
}
