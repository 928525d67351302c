/*
 * Exposes a ProductBatchCost's batch number as a bindable property, copied once at construction,
 * so later changes to BatchNo don't reach the cost object.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.ShoppingcartModule.Shoppingcart.ViewModels
{
    public class ShoppingcartItemBatchViewModel : Bindable
    {
        private string batchNo;
        private ProductBatchCost batchCost;
        public ShoppingcartItemBatchViewModel(ProductBatchCost batchCost)
        {
            this.batchCost = batchCost;
            this.batchNo = batchCost.batchNo;
        }
        public string BatchNo
        {
            get { return this.batchNo; }
            set { RaiseNotifyPropertyChanged(ref batchNo, value, nameof(BatchNo)); }
        }



    }
}
