/*
 * Event data that carries one arbitrary object value to the handler.
 */
using System;

namespace BrataNex
{
    public class DetentionElapsedEventArgs : EventArgs
    {
        public object Value { get; set; }

        public DetentionElapsedEventArgs(object value)
        {
            this.Value = value;
        }
    }
}
