/*
 * Backs one row of an inventory list: a stock product that keeps a reference to its owning
 * InventoryViewModel, so its commands can edit that owner's AllInventoryItems and ask it to
 * refresh. Both commands first pass the owner's CheckEdit gate. Decrementing the quantity at a
 * stock of one turns into removing the row.
 */
using Newtonsoft.Json;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PosTouch;
using System.Linq;

namespace PeltaLin.ProductModule.ViewModels
{
    public class InventoryItemViewModel : StockProduct
    {
        /// <summary>
        /// Kept out of JSON so that serializing a row does not also serialize the owner view model.
        /// </summary>
        [JsonIgnore]
        public InventoryViewModel inventoryViewModel;

        public InventoryItemViewModel(InventoryViewModel inventoryViewModel)
        {
            this.inventoryViewModel = inventoryViewModel;
            // Whether the buy price is shown is fixed once, at construction, from the cashier
            // permission check.
            isShowBuyPrice = ModuleMainCommon.CashierAuthentication(verify: new CashierAuthVerify(CashierAuthKey.ShowBuyPrice));
            SnList = new System.Collections.Generic.List<string>();
        }

        /// <summary>
        /// Appends Attribute6 when it is set, otherwise Unit when that is set. For example, Name
        /// Tea with an empty Attribute6 and Unit box gives Tea-box, and with both empty it is just
        /// Tea.
        /// </summary>
        public string ShowName
        {
            get
            {
                var name = Name;
                if (string.IsNullOrEmpty(Attribute6))
                {
                    if (!string.IsNullOrEmpty(Unit))
                    {
                        name += "-" + Unit;
                    }
                }
                else
                {
                    name += "-" + Attribute6;
                }
                return name;
            }
        }

        public bool IsMoreQuantity
        {
            get
            {
                return Stock > 1;
            }
        }

        public bool IsWeighProduct { get; set; }

        [JsonIgnore]
        public IViewCommand DeleteQuantityCommand => new ActionCommand(delegate (object obj)
        {
            const int minquantity = 1;
            if (!inventoryViewModel.CheckEdit())
            {
                return;
            }

            if (Stock > minquantity)
            {
                Stock--;
                inventoryViewModel?.Refresh();
                RaiseNotifyPropertyChanged("Stock");
            }
            else
            {
                DeleteCommand.Execute(this);
            }
        });

        [JsonIgnore]
        public IViewCommand DeleteCommand => new ActionCommand(delegate (object obj)
        {
            if (inventoryViewModel != null)
            {
                if (!inventoryViewModel.CheckEdit())
                {
                    return;
                }
                // Looks this instance up in the owner's list, and does nothing if it is no longer
                // there.
                var inventoryItemViewModel = inventoryViewModel.AllInventoryItems.FirstOrDefault((InventoryItemViewModel t) => t == this);
                if (inventoryItemViewModel != null)
                {
                    inventoryViewModel.AllInventoryItems.Remove(inventoryItemViewModel);
                    inventoryViewModel.Refresh();
                }
            }
        });
    }
}
