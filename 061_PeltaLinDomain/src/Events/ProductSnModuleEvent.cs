/*
 * Asks the serial-number picker to choose SN codes for one product through a lazily created shared
 * event. The args supply the product UID, every available SN and the ones already selected. The
 * outcome comes back in a separate ProductSnEventResult that holds the product UID and the chosen
 * SNs.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using System.Collections.Generic;
using System.Windows;

namespace PeltaLin.Domain.Events
{
    public class ProductSnModuleEvent : BaseEvent<ProductSnEventArgs>
    {
        private static ProductSnModuleEvent current;
        public static ProductSnModuleEvent Current
        {
            get
            {
                if (current == null)
                    current = new ProductSnModuleEvent();
                return current;
            }
        }
    }
    public class ProductSnEventArgs : BaseWindowOwner
    {
        #region - Constructor -
        public ProductSnEventArgs()
        {
        }
        #endregion - Constructor -
        /// <summary>
        /// 商品ID
        /// </summary>
        public long ProductUid { get; set; }
        /// <summary>
        /// 所有SN码
        /// </summary>
        public IEnumerable<string> AllSn { get; set; }
        /// <summary>
        /// 已选择的SN码
        /// </summary>
        public IEnumerable<string> SelectedSn { get; set; }
        /// <summary>
        /// 处理结果
        /// </summary>
        public ProductSnEventResult Result { get; set; }


    }

    /// <summary>
    /// Result has no initializer, so it stays null until a subscriber assigns one; its SelectedSn
    /// is separate from the input SelectedSn on the args.
    /// </summary>
    public class ProductSnEventResult
    {
        /// <summary>
        /// 商品ID
        /// </summary>
        public long ProductUid { get; set; }
        /// <summary>
        /// 已选择的SN码
        /// </summary>
        public IEnumerable<string> SelectedSn { get; set; }
    }
}
