using System.ComponentModel;
using System.Windows;

namespace PosTouch.ViewModels.TicketViewModels
{
    /// <summary>
    /// The weighing panel as the item editors use it (the retail ticket item editor window, the
    /// Chinese-food weighing of waiting dishes): ProductBaseUnit is the unit of the product being
    /// weighed, TransferUnitWeight the current weight (kilograms, as the scale reports it) in that unit
    /// (千克/kg/公斤, 斤/500g, 两/50g, 克/g; another or no unit takes the weight as it is), and a listener
    /// added with AddListener hears each new weight through the weak event pattern (it is not kept
    /// alive by the panel).
    /// </summary>
    public partial class ElectronicScalePanelViewModel
    {
        private string productBaseUnit;

        public string ProductBaseUnit
        {
            get { return productBaseUnit; }
            set
            {
                productBaseUnit = value;
                RaiseNotifyPropertyChanged("ProductBaseUnit");
                RaiseNotifyPropertyChanged("TransferUnitWeight");
            }
        }

        public decimal TransferUnitWeight
        {
            get { return ToUnit(Weight, ProductBaseUnit); }
        }

        /// <summary>A weight in kilograms expressed in the unit given.</summary>
        public static decimal ToUnit(decimal kilograms, string unit)
        {
            switch ((unit ?? string.Empty).Trim().ToLower())
            {
                case "斤":
                case "500g":
                    return kilograms * 2;
                case "两":
                case "50g":
                    return kilograms * 20;
                case "克":
                case "g":
                    return kilograms * 1000;
                default:
                    return kilograms;
            }
        }

        /// <summary>The listener hears each change of the weight (ReceiveWeakEvent).</summary>
        public void AddListener(IWeakEventListener listener)
        {
            PropertyChangedEventManager.AddListener(this, listener, "Weight");
        }
    }
}
