/*
 * Turns one line of a paid order into a bindable display row. The constructor copies a
 * PendingOrderItem into change-notifying properties and works out the display name, item type,
 * original price and subtotal including attribute surcharges. The remaining members are properties
 * and computed flags that the view binds to. Remark also raises notifications for the two
 * remark-based properties, and OrderItemType does the same for IsShowType. The product argument
 * may be null; it is used only for the gift check and the timing-product lookup.
 */
using System.Collections.ObjectModel;
using System.Windows;
using PeltaLin;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.HostExtension.Objects;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;
using PendingOrder = PeltaLin.Domain.Objects.PendingOrder;
using PendingOrderItem = PeltaLin.Domain.Objects.PendingOrderItem;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;
using PendingOrderPayment = PeltaLin.Domain.Objects.PendingOrderPayment;
using ProductAttribute = PeltaLin.Domain.Objects.ProductAttribute;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Extensions;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public class PaidOrderItemViewModel : BaseWinFormViewModel<PaidOrderItemViewModel>
    {
        public PaidOrderItemViewModel() { }

        public PaidOrderItemViewModel(PendingOrderItem item, Product product)
        {
            Uid = item.Uid;

            // When the item has no name, a localized placeholder is used, and the listed
            // ProductUid or barcode picks the no-barcode label instead of the unknown one.
            if (string.IsNullOrEmpty(item.ProductName))
            {
                if (item.ProductUid == 9998L || item.Barcode == "NullCodeProduct")
                {
                    //若没获取到商品名称且是无码商品
                    Name = "无码商品".Localize();
                }
                else
                {
                    //若都没有获取到
                    Name = "未知商品".Localize();
                }
            }
            else
            {
                Name = item.ProductName;
            }
            ProductUid = item.ProductUid;

            Quantity = item.Quantity;
            CurrentItem = item;
            Remark = item.Remark;

            Subtotal = item.SubTotal;

            // Branch order matters. A gift (zero promotional price and product isGift == 1) wins
            // over a discount, and the weigh-product lookup runs only when the promotional price
            // equals the system price. In the first two cases SellPrice holds the system price so
            // the original price can be shown. If no branch matches, OrderItemType keeps its
            // default value.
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

            // Price takes item.SellPrice, while the SellPrice property above may hold the system
            // price, so the two can differ.
            Price = item.SellPrice;
            PromotionalPrice = item.PromotionalPrice;
            DishesStatus = item.DishesStatus;


            if (item.ProductAttributes != null)
            {
                ObservableCollection<ChinessFoodOrderItemTagViewModel> tempProductAttributes = new ObservableCollection<ChinessFoodOrderItemTagViewModel>();

                foreach (ProductAttribute productAttribute in item.ProductAttributes)
                {
                    ChinessFoodOrderItemTagViewModel itemTagViewModel = new ChinessFoodOrderItemTagViewModel(productAttribute);
                    tempProductAttributes.Add(itemTagViewModel);

                    // Only attributes with a positive price add to Subtotal. The attribute
                    // quantity defaults to 1, and fixed-price attributes are not multiplied by the
                    // item quantity. For example, price 2, attribute quantity 1 and item quantity
                    // 3 add 6, or add 2 when fixedPrice is 1.
                    if (itemTagViewModel.Price > decimal.Zero) Subtotal += itemTagViewModel.Price * (productAttribute.quantity ?? decimal.One) * ((productAttribute.fixedPrice == 1) ? decimal.One : (item.Quantity));
                }

                // The collection is assigned once, after the loop, so bindings get a single change
                // notification.
                ProductAttributes = tempProductAttributes;
            }

            if (product != null)
            {
                // The lookup runs only when a product is supplied; otherwise TimingProduct stays
                // null.
                TimingProduct = ProductSettingManager.GetTimingProduct(product.uId);
            }
        }

        public long ProductUid { get; set; }

        public V_TimingProduct TimingProduct { get; set; }

        private ChineseFoodOrderViewModel orderViewModel { get; set; }

        public PendingOrderItem CurrentItem { get; set; }
        public long Uid { get; set; }
        public long GroupBatchUId { get; set; }
        public string GroupBatchNo { get; set; }

        private int orderItemIndex;
        public int OrderItemIndex
        {
            get { return orderItemIndex; }
            set
            {
                orderItemIndex = value;
                NotifyPropertyChanged(o => o.OrderItemIndex);
            }
        }

        private ChineseFoodOrderItemType orderItemType;
        public ChineseFoodOrderItemType OrderItemType
        {
            get { return orderItemType; }
            set
            {
                this.orderItemType = value;
                NotifyPropertyChanged(o => o.OrderItemType);
                // IsShowType is derived from OrderItemType, so its change is raised here as well.
                NotifyPropertyChanged(o => o.IsShowType);
            }
        }

        private DishesStatus dishesStatus;
        public DishesStatus DishesStatus
        {
            get { return dishesStatus; }
            set
            {
                this.dishesStatus = value;
                NotifyPropertyChanged(o => o.DishesStatus);
            }
        }

        public string OrderItemTypeName
        {
            // Read from the enum's description each time; the OrderItemType setter raises no
            // notification for this property.
            get { return OrderItemType.GetDescription(); }
        }

        private string name;
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                NotifyPropertyChanged(o => o.Name);
            }
        }

        private decimal sellPrice;
        public decimal SellPrice
        {
            get { return sellPrice.ToDecimal(); }
            set
            {
                sellPrice = value;
                NotifyPropertyChanged(o => o.SellPrice);
            }
        }

        private decimal subtotal;
        public decimal Subtotal
        {
            get
            {
                return this.subtotal.ToDecimal();
            }
            set
            {
                this.subtotal = value;
                NotifyPropertyChanged(o => o.Subtotal);
            }
        }

        private bool isShowSellPrice;
        public bool IsShowSellPrice
        {
            get { return isShowSellPrice; }
            set
            {
                isShowSellPrice = value;
                NotifyPropertyChanged(o => o.IsShowSellPrice);
            }
        }

        private bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                NotifyPropertyChanged(o => o.IsSelected);
            }
        }

        private decimal price;
        public decimal Price
        {
            get { return price.ToDecimal(); }
            set
            {
                price = value;
                NotifyPropertyChanged(o => o.Price);
            }
        }

        private decimal promotionalPrice;
        public decimal PromotionalPrice
        {
            get { return promotionalPrice.ToDecimal(); }
            set
            {
                promotionalPrice = value;
                NotifyPropertyChanged(o => o.PromotionalPrice);
            }
        }

        private string remark;
        public string Remark
        {
            get { return remark; }
            set
            {
                remark = value;
                NotifyPropertyChanged(o => o.Remark);
                NotifyPropertyChanged(o => o.IsShowRemark);
                // Both derived remark properties depend on Remark, so they are refreshed together
                // with it.
                NotifyPropertyChanged(o => o.RemarkForDisplay);
            }
        }

        public string RemarkForDisplay
        {
            get
            {
                // For example, Remark "Spicy" gives the localized label followed by "Spicy", and a
                // null or empty remark gives "".
                if (IsShowRemark)
                {
                    return "备注：".Localize() + Remark;
                }
                else
                {
                    return ("");
                }
            }
        }

        public bool IsShowRemark
        {
            get { return !string.IsNullOrEmpty(Remark); }
        }
        public bool IsShowType
        {
            get
            {
                // Shows the type tag only when the enum's integer value is zero or greater.
                return (int)OrderItemType >= 0;
            }
        }

        public bool IsShowDishStatus
        {
            get
            {
                // True when CurrentItem is null or its ProductUid matches neither listed value.
                return CurrentItem?.ProductUid != 999912388869479999 && CurrentItem?.ProductUid != 88881238886947888;
            }
        }

        private decimal quantity;
        public decimal Quantity
        {
            get
            {
                return quantity; ;
            }
            set
            {
                quantity = value;
                NotifyPropertyChanged(o => o.Quantity);
            }
        }

        public string OrderInfo
        {
            get
            {
                return "";
            }
        }

        public bool IsShowTopLine { get; set; }

        private string dgvGroupInfo;
        public string DgvGroupInfo
        {
            get
            {
                return dgvGroupInfo;
            }
            set
            {
                dgvGroupInfo = value;
                NotifyPropertyChanged(o => o.DgvGroupInfo);
            }
        }

        private bool isShowDgvGroupInfo = false;
        public bool IsShowDgvGroupInfo
        {
            get { return isShowDgvGroupInfo; }
            set
            {
                isShowDgvGroupInfo = value;
                NotifyPropertyChanged(o => o.IsShowDgvGroupInfo);
            }
        }

        private ObservableCollection<PaidOrderItemViewModel> packageItems;
        /// <summary>
        /// The constructor never sets this, so it stays null until a caller assigns it.
        /// </summary>
        public ObservableCollection<PaidOrderItemViewModel> PackageItems
        {
            get { return packageItems; }
            set
            {
                packageItems = value;
                NotifyPropertyChanged(o => o.PackageItems);
            }
        }

        private ObservableCollection<ChinessFoodOrderItemTagViewModel> productAttributes;
        public ObservableCollection<ChinessFoodOrderItemTagViewModel> ProductAttributes
        {
            get { return productAttributes; }
            set
            {
                productAttributes = value;
                NotifyPropertyChanged(o => o.ProductAttributes);
            }
        }

        public bool IsWaitWeigh
        {
            get
            {
                // True only when CurrentItem exists and its IsWaitWeigh equals 1.
                return CurrentItem?.IsWaitWeigh == 1;
            }
        }
    }
}
