/*
 * Carries a payment module configuration inside a WPF routed event. The configuration so far holds
 * only a nullable print-ticket flag. One constructor leaves the configuration null for a handler
 * to fill, and the other presets it for handlers to read.
 */
using System.Windows;

namespace PeltaLin.Domain.Objects
{
    public class PaymentModuleConfig
    {
        public bool? PrintTicketEnable { get; set; }
    }

    public class PaymentModuleConfigEventArgs : RoutedEventArgs
    {
        public PaymentModuleConfig PaymentModuleConfig { get; set; }

        public PaymentModuleConfigEventArgs(RoutedEvent routedEvent)
            : base(routedEvent) { }

        public PaymentModuleConfigEventArgs(PaymentModuleConfig config, RoutedEvent routedEvent)
            : base(routedEvent)
        {
            this.PaymentModuleConfig = config;
        }
    }
}
