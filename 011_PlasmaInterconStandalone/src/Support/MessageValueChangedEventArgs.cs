/*
 * Carries the notice name that SimpleMessenger passes to each listener.
 */
using System;

namespace PlasmaInterconStandalone
{
    public class MessageValueChangedEventArgs : EventArgs
    {
        public string PropertyName { get; set; }
    }
}
