/*
 * One shared instance lets any view model raise a named notice to every subscriber; with no
 * subscriber, raising it does nothing.
 */
using System;

namespace PlasmaInterconStandalone
{
    // Passes named notices between view models and views.
    public class SimpleMessenger
    {
        public static SimpleMessenger Instance { get; } = new SimpleMessenger();

        public event EventHandler<MessageValueChangedEventArgs> MessageValueChanged;

        public void RaiseMessageValueChanged(string propertyName) => MessageValueChanged?.Invoke(this, new MessageValueChangedEventArgs { PropertyName = propertyName });
    }
}
