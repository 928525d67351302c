/*
 * Holds one on/off flag per column of the stock-entry grid, each exposed as a bool property whose
 * RetailColumn attribute carries the column's header text. Every setter stores the value and then
 * raises a property-change notice through NotifyPropertyChanged, so a bound view can show or hide
 * that column as soon as the flag changes. None of the setters compares old and new values, so
 * assigning the same value again still raises a notice.
 */
using PeltaLin;

namespace PosTouch.ViewModels.AddInventory
{
    /// <summary>
    /// 进货录入显示的列（配置）
    /// </summary>
    public class AddInventoryColumnShow : BaseWinFormViewModel<AddInventoryColumnShow>
    {
        /// <summary>
        /// Backing fields for the flags below; being plain bools they all start false, so a new
        /// instance reports every column as off until something sets it.
        /// </summary>
        private bool isShowCode;
        private bool isShowName;
        private bool isShowCategory;
        private bool isShowColor;
        private bool isShowCapacity;
        private bool isShowSn;
        private bool isShowSpecification;
        private bool isShowUnit;
        private bool isShowSupplier;
        private bool isShowArticleNumber;
        private bool isShowBatch;
        private bool isShowProductionDate;
        private bool isShowShelfLife;

        /// <summary>
        /// The date, price, quantity and subtotal flags follow the same pattern as those above, and
        /// each field here backs exactly one property further down.
        /// </summary>
        private bool isShowExpiryDate;
        private bool isShowSalePrice;
        private bool isShowBuyPrice;
        private bool isShowLastBuyPrice;
        private bool isShowQuantity;
        private bool isShowGiftUnitQuantity;
        private bool isShowSubtotal;

        /// <summary>
        /// 商品编码
        /// </summary>
        [RetailColumn(ColumnName = "商品条码")]
        public bool IsShowCode
        {
            get { return isShowCode; }
            set
            {
                // The field is stored before the notice is raised, so a listener that reads
                // IsShowCode inside its handler already sees the new value.
                isShowCode = value;
                // The property is named by an expression rather than a string, so renaming it is
                // checked by the compiler instead of silently breaking the notice.
                this.NotifyPropertyChanged(o => o.IsShowCode);
            }
        }

        /// <summary>
        /// 商品名称
        /// </summary>
        [RetailColumn(ColumnName = "商品名称")]
        public bool IsShowName
        {
            get { return isShowName; }
            set
            {
                isShowName = value;
                // Same store-then-notify order as IsShowCode; swapping these two lines would let
                // handlers read the stale value.
                this.NotifyPropertyChanged(o => o.IsShowName);
            }
        }

        /// <summary>
        /// 商品分类
        /// </summary>
        [RetailColumn(ColumnName = "商品分类")]
        public bool IsShowCategory
        {
            get { return isShowCategory; }
            set
            {
                isShowCategory = value;
                this.NotifyPropertyChanged(o => o.IsShowCategory);
            }
        }

        /// <summary>
        /// 颜色
        /// </summary>
        [RetailColumn(ColumnName = "颜色")]
        public bool IsShowColor
        {
            get { return isShowColor; }
            set
            {
                isShowColor = value;
                // Notifies unconditionally, so setting the colour flag to the value it already has
                // still triggers any bound refresh.
                this.NotifyPropertyChanged(o => o.IsShowColor);
            }
        }

        /// <summary>
        /// 容量
        /// </summary>
        [RetailColumn(ColumnName = "容量")]
        public bool IsShowCapacity
        {
            get { return isShowCapacity; }
            set
            {
                isShowCapacity = value;
                // Same store-then-notify order; the header text for this flag comes from the
                // attribute above, not from the property name.
                this.NotifyPropertyChanged(o => o.IsShowCapacity);
            }
        }

        /// <summary>
        /// 序列号
        /// </summary>
        [RetailColumn(ColumnName = "序列号")]
        public bool IsShowSn
        {
            get { return isShowSn; }
            set
            {
                isShowSn = value;
                this.NotifyPropertyChanged(o => o.IsShowSn);
            }
        }

        /// <summary>
        /// 规格
        /// </summary>
        [RetailColumn(ColumnName = "规格")]
        public bool IsShowSpecification
        {
            get { return isShowSpecification; }
            set
            {
                isShowSpecification = value;
                // Same pattern as the other flags: store first, then raise the notice for
                // IsShowSpecification.
                this.NotifyPropertyChanged(o => o.IsShowSpecification);
            }
        }

        /// <summary>
        /// 单位
        /// </summary>
        [RetailColumn(ColumnName = "单位")]
        public bool IsShowUnit
        {
            get { return isShowUnit; }
            set
            {
                isShowUnit = value;
                this.NotifyPropertyChanged(o => o.IsShowUnit);
            }
        }

        /// <summary>
        /// 供应商
        /// </summary>
        [RetailColumn(ColumnName = "供货商")]
        public bool IsShowSupplier
        {
            get { return isShowSupplier; }
            set
            {
                isShowSupplier = value;
                this.NotifyPropertyChanged(o => o.IsShowSupplier);
            }
        }

        /// <summary>
        /// 货号
        /// </summary>
        [RetailColumn(ColumnName = "货号")]
        public bool IsShowArticleNumber
        {
            get { return isShowArticleNumber; }
            set
            {
                isShowArticleNumber = value;
                // Same store-then-notify order for the article-number column flag.
                this.NotifyPropertyChanged(o => o.IsShowArticleNumber);
            }
        }

        /// <summary>
        /// 批次号
        /// </summary>
        [RetailColumn(ColumnName = "批次号")]
        public bool IsShowBatch
        {
            get { return isShowBatch; }
            set
            {
                isShowBatch = value;
                // Same store-then-notify order for the batch column flag.
                this.NotifyPropertyChanged(o => o.IsShowBatch);
            }
        }

        /// <summary>
        /// 生产日期
        /// </summary>
        [RetailColumn(ColumnName = "生产日期")]
        public bool IsShowProductionDate
        {
            get { return isShowProductionDate; }
            set
            {
                isShowProductionDate = value;
                // Same pattern; the production-date flag is independent of the shelf-life and
                // expiry flags below, and nothing here keeps them in step.
                this.NotifyPropertyChanged(o => o.IsShowProductionDate);
            }
        }

        /// <summary>
        /// 保质期
        /// </summary>
        [RetailColumn(ColumnName = "保质期")]
        public bool IsShowShelfLife
        {
            get { return isShowShelfLife; }
            set
            {
                isShowShelfLife = value;
                this.NotifyPropertyChanged(o => o.IsShowShelfLife);
            }
        }

        /// <summary>
        /// 有效期
        /// </summary>
        [RetailColumn(ColumnName = "有效期")]
        public bool IsShowExpiryDate
        {
            get { return isShowExpiryDate; }
            set
            {
                isShowExpiryDate = value;
                // Same store-then-notify order for the expiry-date column flag.
                this.NotifyPropertyChanged(o => o.IsShowExpiryDate);
            }
        }

        /// <summary>
        /// 销售价
        /// </summary>
        [RetailColumn(ColumnName = "销售价")]
        public bool IsShowSalePrice
        {
            get { return isShowSalePrice; }
            set
            {
                isShowSalePrice = value;
                // Same store-then-notify order for the sale-price column flag.
                this.NotifyPropertyChanged(o => o.IsShowSalePrice);
            }
        }

        /// <summary>
        /// 进货价
        /// </summary>
        [RetailColumn(ColumnName = "进货价(元)")]
        public bool IsShowBuyPrice
        {
            get { return isShowBuyPrice; }
            set
            {
                isShowBuyPrice = value;
                this.NotifyPropertyChanged(o => o.IsShowBuyPrice);
            }
        }

        /// <summary>
        /// 上次进货价
        /// </summary>
        [RetailColumn(ColumnName = "上次进货价")]
        public bool IsShowLastBuyPrice
        {
            get { return isShowLastBuyPrice; }
            set
            {
                isShowLastBuyPrice = value;
                // Same pattern; this flag is separate from IsShowBuyPrice, so each price column
                // can be shown or hidden on its own.
                this.NotifyPropertyChanged(o => o.IsShowLastBuyPrice);
            }
        }

        /// <summary>
        /// 数量
        /// </summary>
        [RetailColumn(ColumnName = "数量")]
        public bool IsShowQuantity
        {
            get { return isShowQuantity; }
            set
            {
                isShowQuantity = value;
                // Same store-then-notify order for the quantity column flag.
                this.NotifyPropertyChanged(o => o.IsShowQuantity);
            }
        }

        /// <summary>
        /// 赠送数量
        /// </summary>
        [RetailColumn(ColumnName = "赠送数量")]
        public bool IsShowGiftUnitQuantity
        {
            get { return isShowGiftUnitQuantity; }
            set
            {
                isShowGiftUnitQuantity = value;
                // Same pattern; the gift-quantity column is switched independently of the main
                // quantity column.
                this.NotifyPropertyChanged(o => o.IsShowGiftUnitQuantity);
            }
        }

        /// <summary>
        /// 小计(元)
        /// </summary>
        [RetailColumn(ColumnName = "小计(元)")]
        public bool IsShowSubtotal
        {
            get { return isShowSubtotal; }
            set
            {
                isShowSubtotal = value;
                this.NotifyPropertyChanged(o => o.IsShowSubtotal);
            }
        }

    }
}
