/*
 * Wraps one ProductBatch for display and entry of a consumed quantity. It exposes the days left
 * until expiry, a formatted batch price and an editable SaleQuantity whose changes invoke
 * RefreshAction so an owner can react.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PosTouch;
using System;
using System.Collections.Generic;

namespace PeltaLin.ProductBatchModule.ViewModels
{
    /// <summary>
    /// 单条商品批次视图模型
    /// </summary>
    public class ProductBatchItemViewModel : Bindable
    {
        public ProductBatchItemViewModel(ProductBatch productBatch)
        {
            this.Batch = productBatch;
            // Whole days from today to expiry, for example 3 when expiry is three days ahead and
            // negative once it has passed; a null batch or a null expiryDate gives 0.
            this.Days = ((Batch?.expiryDate - DateTime.Now.Date)?.Days).GetValueOrDefault();
        }

        public Action RefreshAction
        {
            get;set;
        }

        private ProductBatch batch;

        /// <summary>
        /// 商品批次
        /// </summary>
        public ProductBatch Batch
        {
            get
            {
                return batch;
            }
            set
            {
                batch = value;
                RaiseNotifyPropertyChanged("Batch");
            }
        }

        private int days;

        /// <summary>
        /// 距离有效期的天数
        /// </summary>
        public int Days
        {
            get
            {
                return days;
            }
            set
            {
                days = value;
                RaiseNotifyPropertyChanged("Days");
            }
        }

        private decimal? saleQuantity;

        /// <summary>
        /// 消耗数量
        /// </summary>
        public decimal? SaleQuantity
        {
            get
            {
                return saleQuantity;
            }
            set
            {
                saleQuantity = value;
                // The field is assigned before the callback runs, so RefreshAction already reads
                // the new value, including null.
                RefreshAction?.Invoke();
                RaiseNotifyPropertyChanged("SaleQuantity");
            }
        }

        /// <summary>
        /// 采购售价
        /// </summary>
        public string BatchPrice
        {
            get
            {
                // A missing price is shown as "-" instead of an amount.
                if (Batch.batchPrice.HasValue)
                {
                    return AppConvert.ToMoney(Batch.batchPrice.Value, false);
                }
                return "-";
            }
        }
    }
}
