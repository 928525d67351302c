/*
 * Wraps one product as a selectable row for stock adjustment, copying its id, name, spec text,
 * stock and cover image once at construction. UpdateQuantity and RemainingQuantity are linked
 * through StockOccupationQuantity: setting either one recomputes the other through its backing
 * field and raises notification for both. Passing a quantity to the constructor pre-selects the
 * row.
 */
using PeltaLin.Domain.Objects;
using System.Windows.Media;

namespace PosTouch.ViewModels.Products
{
    public class SellOffItemDetailItemViewModel : BaseWPFViewModel<SellOffItemDetailItemViewModel>
    {
        /// <summary>
        /// product must not be null, since its members are read straight away.
        /// </summary>
        public SellOffItemDetailItemViewModel(Product product, decimal? updateQuantity = null)
        {
            this.BelongProduct = product;
            this.ProductUid = product.uId;
            this.ProductName = product.name;
            // Spec falls back to the name when attribute6 is null or empty: name "Tea" with
            // attribute6 "Large" gives "Large", and with no attribute6 gives "Tea".
            this.Spec = string.IsNullOrEmpty(product.attribute6) ? product.name : product.attribute6;
            // The dash and attribute6 are appended only when attribute6 is present, so this gives
            // "Tea-Large" or plain "Tea".
            this.ProductNameWithSpec = product.name + (string.IsNullOrEmpty(product.attribute6) ? "" : "-" + product.attribute6);
            this.Stock = product.stock;
            // A supplied quantity selects the row. Without one the quantity starts at zero and the
            // row stays unselected.
            if (updateQuantity != null)
            {
                this.UpdateQuantity = updateQuantity.Value;
                IsSelect = true;
            }
            else
            {
                this.UpdateQuantity = 0;
            }
            this.ProductCoverSource = ProductImage.GetProductImageSourceWithIndustryVersion(product.minPicPath, forCashRegister: true);
        }
        public Product BelongProduct { get; set; }
        public long ProductUid { get; set; }
        public string ProductName { get; set; }
        public string Spec { get; set; }
        public string ProductNameWithSpec { get; set; }
        /// <summary>
        /// 当前已有库存
        /// </summary>
        public decimal Stock { get; set; }
        public ImageSource ProductCoverSource { get; set; }
        decimal updateQuantity;
        /// <summary>
        /// 线下库存
        /// </summary>
        public decimal UpdateQuantity
        {
            get
            {
                return updateQuantity;
            }
            set
            {
                updateQuantity = value;
                // Writes the field directly so the RemainingQuantity setter is not re-entered.
                // Example: UpdateQuantity 10 with StockOccupationQuantity 3 gives
                // RemainingQuantity 7.
                remainingQuantity = updateQuantity - StockOccupationQuantity;
                NotifyPropertyChanged(T => T.UpdateQuantity);
                NotifyPropertyChanged(T => T.RemainingQuantity);
            }
        }

        /// <summary>
        /// Changing this does not recompute the other two quantities; they only pick up a new value
        /// when one of them is set again. It is still zero while the constructor sets
        /// UpdateQuantity, so RemainingQuantity starts equal to UpdateQuantity.
        /// </summary>
        public decimal StockOccupationQuantity { get; set; }
        decimal remainingQuantity;
        /// <summary>
        /// 待扣减的库存
        /// </summary>
        public decimal RemainingQuantity
        {
            get
            {
                return remainingQuantity;
            }
            set
            {
                remainingQuantity = value;
                // This is the inverse of the UpdateQuantity setter: RemainingQuantity 7 with
                // occupation 3 gives UpdateQuantity 10.
                updateQuantity = remainingQuantity + StockOccupationQuantity;
                NotifyPropertyChanged(T => T.UpdateQuantity);
                NotifyPropertyChanged(T => T.RemainingQuantity);
            }
        }
        /// <summary>
        /// 已出餐
        /// </summary>
        public decimal ServeOfFoodQuantity { get; set; }
        /// <summary>
        /// 未出餐
        /// </summary>
        public decimal UnServeOfFoodQuantity { get; set; }
        bool isSelect;
        public bool IsSelect
        {
            get
            {
                return isSelect;
            }
            set
            {
                isSelect = value;
                NotifyPropertyChanged(T => T.IsSelect);
            }
        }
        public bool IsDelete { get; set; }
    }
}
