/*
 * Holds one show/hide flag for each outbound-order grid column, each flag tagged with a
 * RetailColumn caption. Each setter stores its value and then raises a property-changed
 * notification, so anything bound to the object sees the change. The flags are independent: no
 * member reads another, and no order of calls is required.
 */
using System.Linq.Expressions;
using PosTouch.ViewModels.RetaileHome;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// 出库单列显示配置
    /// </summary>
    public class OutboundOrderColumnShow : BaseWinFormViewModel<OutboundOrderColumnShow>
    {

        /// <summary>
        /// The ColumnName on each RetailColumn attribute ties the flag to the caption of the column
        /// it controls, so renaming the property leaves the caption-to-flag pairing intact.
        /// </summary>
        [RetailColumn(ColumnName = "商品条码")]
        public bool IsShowCode
        {
            get { return isShowCode; }
            set
            {
                isShowCode = value;
                // The property is named through an expression lambda, which the
                // System.Linq.Expressions import supports. A typo or rename is then a compile
                // error rather than a wrong string. The notification fires on every assignment,
                // even when the new value equals the old one.
                NotifyPropertyChanged(o => o.IsShowCode);
            }
        }

        [RetailColumn(ColumnName = "商品名称")]
        public bool IsShowName
        {
            get { return isShowName; }
            set
            {
                isShowName = value;
                NotifyPropertyChanged(o => o.IsShowName);
            }
        }

        [RetailColumn(ColumnName = "规格")]
        public bool IsShowSpecification
        {
            get { return isShowSpecification; }
            set
            {
                isShowSpecification = value;
                NotifyPropertyChanged(o => o.IsShowSpecification);
            }
        }

        [RetailColumn(ColumnName = "货号")]
        public bool IsShowArticleNumber
        {
            get { return isShowArticleNumber; }
            set
            {
                isShowArticleNumber = value;
                NotifyPropertyChanged(o => o.IsShowArticleNumber);
            }
        }

        [RetailColumn(ColumnName = "库存")]
        public bool IsShowStock
        {
            get { return isShowStock; }
            set
            {
                isShowStock = value;
                NotifyPropertyChanged(o => o.IsShowStock);
            }
        }

        [RetailColumn(ColumnName = "供货商")]
        public bool IsShowSupplier
        {
            get { return isShowSupplier; }
            set
            {
                isShowSupplier = value;
                NotifyPropertyChanged(o => o.IsShowSupplier);
            }
        }

        /// <summary>
        /// The caption contains the unit in parentheses, so any code that matches columns by
        /// ColumnName must use the full text, including the unit.
        /// </summary>
        [RetailColumn(ColumnName = "出库价(元)")]
        public bool IsShowOutboundPrice
        {
            get { return isShowOutboundPrice; }
            set
            {
                isShowOutboundPrice = value;
                NotifyPropertyChanged(o => o.IsShowOutboundPrice);
            }
        }

        [RetailColumn(ColumnName = "数量")]
        public bool IsShowQuantity
        {
            get { return isShowQuantity; }
            set
            {
                isShowQuantity = value;
                NotifyPropertyChanged(o => o.IsShowQuantity);
            }
        }

        [RetailColumn(ColumnName = "小计(元)")]
        public bool IsShowSubtotal
        {
            get { return isShowSubtotal; }
            set
            {
                isShowSubtotal = value;
                NotifyPropertyChanged(o => o.IsShowSubtotal);
            }
        }

        /// <summary>
        /// Backing fields start at the bool default of false, so every column is hidden until
        /// something sets its flag.
        /// </summary>
        private bool isShowCode;
        private bool isShowName;
        private bool isShowSpecification;
        private bool isShowArticleNumber;
        private bool isShowStock;
        private bool isShowSupplier;
        private bool isShowOutboundPrice;
        private bool isShowQuantity;
        private bool isShowSubtotal;

    }
}
