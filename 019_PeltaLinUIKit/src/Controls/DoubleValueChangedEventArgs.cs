/*
 * Carries the new and old double values for a routed event; both are fixed when it is built, since
 * their setters are private.
 */
using System.Windows;

namespace PeltaLin.UIKit.Controls {
    public class DoubleValueChangedEventArgs : RoutedEventArgs {
        public DoubleValueChangedEventArgs(RoutedEvent routedEvent, double newValue, double oldValue) : base(routedEvent) {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public double NewValue {
            get;
            private set;
        }

        public double OldValue {
            get;
            private set;
        }
    }
}
