/*
 * Requests the product batch window through a lazily created shared event. The args name a
 * product, an optional unit, a quantity and a view type, and they carry batch cost entries. For
 * arrival editing they also hold a stock-flow id and a string-keyed dictionary of decimal arrays
 * for arrival quantities. isShowWindow starts as true and isEditProductBatchArrivals as false.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using System.Collections.Generic;
using System.Windows;

namespace PeltaLin.Domain.Events
{
    public class ProductBatchModuleEvent : BaseEvent<ProductBatchModuleArgs>
    {
        private static ProductBatchModuleEvent current;
        public static ProductBatchModuleEvent Current
        {
            get
            {
                if (current == null)
                    current = new ProductBatchModuleEvent();
                return current;
            }
        }

    }
    public class ProductBatchModuleArgs : BaseWindowOwner
    {
        /// <summary>
        /// Defaults to true, and this default is set before either constructor body runs.
        /// </summary>
        public bool isShowWindow { set; get; } = true;

        #region - Constructor -
        public ProductBatchModuleArgs()
        {
        }
        /// <summary>
        /// Chains to the parameterless constructor, which is empty, so the only extra step is
        /// setting showViewType; with the other constructor that property keeps the enum's default
        /// value.
        /// </summary>
        public ProductBatchModuleArgs(BatchShowViewType viewType)
            : this()
        {
            showViewType = viewType;
        }
        #endregion - Constructor -
        public long ProductUid { get; set; }

        /// <summary>
        /// Unit the arrival quantities are shown in; null for the base unit.
        /// </summary>
        public long? ProductUnitUid { get; set; }

        public decimal Quantity { get; set; }

        /// <summary>
        /// 批次和采购成本
        /// </summary>
        public List<ProductBatchCost> productBatchCostList { get; set; }

        public BatchShowViewType showViewType { set; get; }

        /// <summary>
        /// 库存流水id,用于查询到货数量
        /// </summary>
        public long stockFlowId { set; get; }

        /// <summary>
        /// 是否编辑批次到货数
        /// </summary>
        public bool isEditProductBatchArrivals { set; get; } = false;

        /// <summary>
        /// 商品批次到货商品数量
        /// </summary>
        public Dictionary<string, decimal[]> productBatchArrivals { get; set; }
    }
}
