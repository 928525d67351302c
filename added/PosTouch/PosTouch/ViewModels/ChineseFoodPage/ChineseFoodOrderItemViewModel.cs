using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit;
using PosTouch.Views.ChildViews.ChineseFoodPage;
using PosTouch.Views.ChildViews.ChineseFoodPage.OrderDetail;
using PendingOrderItem = PeltaLin.Domain.Objects.PendingOrderItem;
using ProductAttribute = PeltaLin.Domain.Objects.ProductAttribute;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// One dish of a table's open order on the order screens (OrderItemControl, the whole-group order detail
    /// AllTableOrderDetailViewModel, the dish return editor PendingOrderItemQuantityEditViewModelV2): built from the
    /// pending order line and its product as the paid order's line (PaidOrderItemViewModel) is, plus the selection,
    /// the line's discount details and its package (a header row with no line of its own, its dishes in
    /// <see cref="PackageItems"/>).
    /// </summary>
    public class ChineseFoodOrderItemViewModel : BaseWinFormViewModel<ChineseFoodOrderItemViewModel>
    {
        private int orderItemIndex;
        private ChineseFoodOrderItemType orderItemType;
        private DishesStatus dishesStatus;
        private string name;
        private decimal sellPrice;
        private decimal subtotal;
        private bool isShowSellPrice;
        private bool isSelected;
        private decimal price;
        private decimal promotionalPrice;
        private string remark;
        private decimal quantity;
        private ObservableCollection<ChineseFoodOrderItemViewModel> packageItems;
        private ObservableCollection<ChinessFoodOrderItemTagViewModel> productAttributes;

        /// <summary>A package header row (no line of its own) or a row of the given line without its product.</summary>
        public ChineseFoodOrderItemViewModel(PendingOrderItem item)
            : this(item, null, null)
        {
        }

        public ChineseFoodOrderItemViewModel(PendingOrderItem item, Product product, ChineseFoodOrderItemViewModel parentItem)
        {
            ParentItem = parentItem;
            CurrentItem = item;
            if (item == null)
            {
                return;
            }
            Uid = item.Uid;
            ProductUid = item.ProductUid;
            if (string.IsNullOrEmpty(item.ProductName))
            {
                Name = item.ProductUid == 9998L || item.Barcode == "NullCodeProduct" ? "无码商品".Localize() : "未知商品".Localize();
            }
            else
            {
                Name = item.ProductName;
            }
            Quantity = item.Quantity;
            Remark = item.Remark;
            Subtotal = item.SubTotal;
            GroupBatchUId = item.PromotionComboGroupUid;
            GroupBatchNo = item.PromotionComboGroupBatchNo;
            if (!string.IsNullOrWhiteSpace(item.StandardPackage))
            {
                StandardPackage = PeltaLin.Core.Json.JsonHelper.ToObject<TicketItemStandardPackage>(item.StandardPackage);
            }

            // A gift (zero promotional price on a gift product) wins over a discount; a weighed dish is marked
            // only when neither matched.
            if (item.PromotionalPrice == decimal.Zero && product?.isGift == 1)
            {
                SellPrice = item.SystemPrice;
                IsShowSellPrice = true;
                OrderItemType = ChineseFoodOrderItemType.Gift;
            }
            else if (item.PromotionalPrice != item.SystemPrice)
            {
                SellPrice = item.SystemPrice;
                IsShowSellPrice = true;
                OrderItemType = ChineseFoodOrderItemType.Discount;
            }
            else if (ObjectsContainer.GetObject<IProductRepository>().IsWeighProduct(item.ProductUid))
            {
                OrderItemType = ChineseFoodOrderItemType.Weight;
            }
            Price = item.SellPrice;
            PromotionalPrice = item.PromotionalPrice;
            DishesStatus = item.DishesStatus;

            // Priced add-ons are charged once per line when fixed, else once per unit of the line.
            if (item.ProductAttributes != null)
            {
                var attributes = new ObservableCollection<ChinessFoodOrderItemTagViewModel>();
                foreach (ProductAttribute productAttribute in item.ProductAttributes)
                {
                    var tag = new ChinessFoodOrderItemTagViewModel(productAttribute);
                    attributes.Add(tag);
                    if (tag.Price > decimal.Zero)
                    {
                        Subtotal += tag.Price * (productAttribute.quantity ?? decimal.One) * (productAttribute.fixedPrice == 1 ? decimal.One : item.Quantity);
                    }
                }
                ProductAttributes = attributes;
            }
        }

        /// <summary>The package row this dish belongs to (null for a row of the order itself).</summary>
        public ChineseFoodOrderItemViewModel ParentItem { get; set; }

        /// <summary>The pending order line (null for a package header row).</summary>
        public PendingOrderItem CurrentItem { get; set; }

        public long Uid { get; set; }
        public long ProductUid { get; set; }
        public long GroupBatchUId { get; set; }
        public string GroupBatchNo { get; set; }
        public bool IsShowTopLine { get; set; }

        /// <summary>The meal standard (standard package) the line was sold in, when it was.</summary>
        public TicketItemStandardPackage StandardPackage { get; set; }

        public AuxiliaryUnitQuantity AuxiliaryUnitQuantity { get; set; }

        public int OrderItemIndex
        {
            get { return orderItemIndex; }
            set { orderItemIndex = value; NotifyPropertyChanged(o => o.OrderItemIndex); }
        }

        public ChineseFoodOrderItemType OrderItemType
        {
            get { return orderItemType; }
            set { orderItemType = value; NotifyPropertyChanged(o => o.OrderItemType); NotifyPropertyChanged(o => o.IsShowType); }
        }

        public DishesStatus DishesStatus
        {
            get { return dishesStatus; }
            set { dishesStatus = value; NotifyPropertyChanged(o => o.DishesStatus); }
        }

        public string Name
        {
            get { return name; }
            set { name = value; NotifyPropertyChanged(o => o.Name); }
        }

        public decimal SellPrice
        {
            get { return sellPrice; }
            set { sellPrice = value; NotifyPropertyChanged(o => o.SellPrice); }
        }

        public decimal Subtotal
        {
            get { return subtotal; }
            set { subtotal = value; NotifyPropertyChanged(o => o.Subtotal); }
        }

        public bool IsShowSellPrice
        {
            get { return isShowSellPrice; }
            set { isShowSellPrice = value; NotifyPropertyChanged(o => o.IsShowSellPrice); }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; NotifyPropertyChanged(o => o.IsSelected); }
        }

        public decimal Price
        {
            get { return price; }
            set { price = value; NotifyPropertyChanged(o => o.Price); }
        }

        public decimal PromotionalPrice
        {
            get { return promotionalPrice; }
            set { promotionalPrice = value; NotifyPropertyChanged(o => o.PromotionalPrice); }
        }

        public string Remark
        {
            get { return remark; }
            set { remark = value; NotifyPropertyChanged(o => o.Remark); NotifyPropertyChanged(o => o.IsShowRemark); }
        }

        public bool IsShowRemark
        {
            get { return !string.IsNullOrEmpty(Remark); }
        }

        /// <summary>A gift, discounted, weighed or package line shows its kind.</summary>
        public bool IsShowType
        {
            get { return OrderItemType != ChineseFoodOrderItemType.Normal; }
        }

        public decimal Quantity
        {
            get { return quantity; }
            set { quantity = value; NotifyPropertyChanged(o => o.Quantity); }
        }

        public ObservableCollection<ChineseFoodOrderItemViewModel> PackageItems
        {
            get { return packageItems; }
            set { packageItems = value; NotifyPropertyChanged(o => o.PackageItems); }
        }

        public ObservableCollection<ChinessFoodOrderItemTagViewModel> ProductAttributes
        {
            get { return productAttributes; }
            set { productAttributes = value; NotifyPropertyChanged(o => o.ProductAttributes); }
        }

        public bool IsWaitWeigh
        {
            get { return CurrentItem?.IsWaitWeigh == 1; }
        }

        /// <summary>
        /// A dish inside a package has its own remark: tapping it opens the remark editor for that dish (and
        /// returns true); any other row returns false and the caller selects it instead.
        /// </summary>
        public bool TryEditPackageItemRemark()
        {
            if (ParentItem == null || CurrentItem == null)
            {
                return false;
            }
            var viewModel = new ChinessFoodOrderRemarkViewModel(Remark);
            if (OrderRemarkWindow.ShowDialog(viewModel) == true && viewModel.IsConfirmed)
            {
                Remark = viewModel.Remark;
                CurrentItem.Remark = viewModel.Remark;
            }
            return true;
        }

        /// <summary>Shows the discounts applied to the line (ItemDiscountDetailWindow); a header row has none.</summary>
        public void ShowDiscountDetail()
        {
            if (CurrentItem == null)
            {
                return;
            }
            var window = new ItemDiscountDetailWindow(new ChineseFoodOrderItemDiscountDetailViewModel(CurrentItem));
            window.ShowDialogEx();
        }

        /// <summary>
        /// Shows the meal standard the line was sold in: its name, price and quantity and the dishes of the
        /// package (the meal standard editor of the cart is not built).
        /// </summary>
        public void OpenMealStandardWindow()
        {
            if (StandardPackage == null)
            {
                return;
            }
            var dishes = PackageItems?.Select(o => o.Name + " x" + o.Quantity.ToString("0.##")) ?? ParentItem?.PackageItems?.Select(o => o.Name + " x" + o.Quantity.ToString("0.##"));
            var text = string.Format("{0}  {1:0.00} x{2:0.##}", StandardPackage.Name, StandardPackage.Price, StandardPackage.Qty);
            if (dishes != null && dishes.Any())
            {
                text += "\r\n" + string.Join("\r\n", dishes);
            }
            AppMessageBox.Show(text);
        }
    }
}
