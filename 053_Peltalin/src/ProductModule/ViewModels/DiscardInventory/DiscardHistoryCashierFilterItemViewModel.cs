/*
 * Holds one cashier choice for the discard history filter, pairing a cashier uid with its display
 * name, both fixed at construction.
 */
namespace PeltaLin.ProductModule.ViewModels.DiscardInventory
{
    public class DiscardHistoryCashierFilterItemViewModel
    {
        public DiscardHistoryCashierFilterItemViewModel(long cashierUid, string name)
        {
            this.CashierUid = cashierUid;
            this.Name = name;
        }

        public long CashierUid { get; private set; }

        public string Name { get; private set; }
    }
}
