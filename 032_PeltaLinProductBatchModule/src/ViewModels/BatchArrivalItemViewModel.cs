/*
 * One editable row of the arrival-batch dialog, holding the batch number and dates, its limits
 * UpdateStock and OrgGiftQuantity already converted into the chosen unit, and the entered Quantity
 * and GiftQuantity.
 */
using PeltaLin.Core;
using System;

namespace PeltaLin.ProductBatchModule.ViewModels
{
    public class BatchArrivalItemViewModel : Bindable
    {
        /// <summary>
        /// The owning view model sets this after filling the row. Both quantity setters call it
        /// before raising change notification, which keeps the total current.
        /// </summary>
        public Action RefreshTotalStock;

        public string BatchNo { get; set; }

        public DateTime? ProductionDate { get; set; }

        public DateTime? ExpiryDate { get; set; }

        /// <summary>
        /// 实际库存数量
        /// </summary>
        public decimal UpdateStock { get; set; }

        /// <summary>
        /// 单位转变前的赠品数量
        /// </summary>
        public decimal OrgGiftQuantity { get; set; }

        private decimal quantity;
        public decimal Quantity
        {
            get
            {
                return this.quantity;
            }
            set
            {
                this.quantity = value;
                RefreshTotalStock?.Invoke();
                RaiseNotifyPropertyChanged("Quantity");
            }
        }

        private decimal giftQuantity;

        public decimal GiftQuantity
        {
            get
            {
                return giftQuantity;
            }
            set
            {
                giftQuantity = value;
                RefreshTotalStock?.Invoke();
                RaiseNotifyPropertyChanged("GiftQuantity");
            }
        }
    }
}
