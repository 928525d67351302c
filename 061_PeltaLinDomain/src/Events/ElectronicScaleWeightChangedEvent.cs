/*
 * Defines an event whose payload reports a scale reading: stability and net flags, current and
 * total weights, and an optional continuity weight.
 */
namespace PeltaLin.Domain.Events
{
    public class ElectronicScaleWeightChangedEvent : BaseEvent<ElectronicScaleWeightArgs>
    {
        
    }

    /// <summary>
    /// Deriving from WPF's RoutedEventArgs lets this payload travel with routed events.
    /// </summary>
    public class ElectronicScaleWeightArgs : System.Windows.RoutedEventArgs
    {
        public bool IsStable { get; set; }
        public bool IsNetWeight { get; set; }

        ///Continuity 
        /// --Weigh
        public bool EnableContinuityWeight { get; set; }
        public decimal ContinuityWeight { get; set; }

        public decimal Weight { get; set; } 
        
        public decimal TotalWeight { get; set; }
    }
}
