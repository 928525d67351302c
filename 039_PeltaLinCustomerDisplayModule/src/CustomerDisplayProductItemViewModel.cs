/*
 * Wraps one ticket line for the customer display as string properties ready for binding, formatted
 * once in the constructor from a V_TicketItem. Each property setter calls
 * RaiseNotifyPropertyChanged. The list setters also notify the derived IsHave flags, because those
 * flags have no setter of their own. InitData copies every value from another instance onto this
 * one, so an existing item can take new content while keeping its own object identity. The
 * original price and original total are filled only when the price from CustomerDisplayViewModel
 * exceeds the promotional price.
 */
using PeltaLin.CustomerDisplayModule.Views;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PosTouch;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.CustomerDisplayModule
{
    public class CustomerDisplayProductItemViewModel : Bindable
    {
        /// <summary>
        /// 商品名称
        /// </summary>
        private string productName;
        /// <summary>
        /// 单价
        /// </summary>
        private string price;
        /// <summary>
        /// 数量
        /// </summary>
        private string quantity;

        /// <summary>
        /// 会员价格
        /// </summary>
        private string promotionalPrice;

        /// <summary>
        /// 原价
        /// </summary>
        private string sellPrice;

        /// <summary>
        /// 合计
        /// </summary>
        private string totalAmount;

        /// <summary>
        /// 合计小计
        /// </summary>
        private string totalOriAmount;

        /// <summary>
        /// 选中状态
        /// </summary>
        private bool isSelected;

        /// <summary>
        /// 套餐子Item
        /// </summary>
        private List<CustomerDisplayPackItemViewModel> packageItems;

        /// <summary>
        /// 属性标签
        /// </summary>
        private List<CustomerDisplayPackItemViewModel> tagItems;

        private bool isViewShow;


        /// <summary>
        /// PackageItems and TagItems are not set here, so both start null and both IsHave flags
        /// read false until a caller assigns lists.
        /// </summary>
        public CustomerDisplayProductItemViewModel(V_TicketItem item)
        {
            ticketItem = item;
            ProductName = item.Name;
            // Price has no format string, so it keeps the decimal's own scale, unlike the
            // promotional price and quantity below.
            Price = item.Price.ToString();
            // The format 0.### keeps up to three decimals and drops trailing zeros: 2.500 becomes
            // "2.5" and 3.000 becomes "3".
            PromotionalPrice = item.PromotionalPrice.ToString("0.###");
            // The same format applies to quantity, so 1.000 shows as "×1" and 0.250 as "×0.25".
            Quantity = "×"+item.Quantity.ToString("0.###");
            TotalAmount = AppConvert.ToDecimal(item.Subtotal).ToString() ;
            var formerPrice = CustomerDisplayViewModel.GetOriginalSellPrice(item);
            // Example: original 12 and promotional 10 set SellPrice to "12". If both are 10 the
            // branch is skipped and SellPrice and TotalOriAmount stay null for a new item.
            if (formerPrice > item.PromotionalPrice)
            {
                SellPrice = formerPrice.ToString();
                TotalOriAmount = (CustomerDisplayViewModel.GetOriginalSellTotalAmount(item)).ToString();
            }
            this.ProductUId = item.ProductUId;
            this.IsSelected = false;
        }

        /// <summary>
        /// Each value is assigned through its setter, so every copied notifying property raises its
        /// notification. The two lists are shared by reference with the source, not duplicated.
        /// ProductUId and ticketItem are plain properties and change without notification.
        /// </summary>
        public void InitData(CustomerDisplayProductItemViewModel item)
        {
            IsSelected = item.IsSelected;
            IsViewShow = item.IsViewShow;
            PackageItems = item.PackageItems;
            Price = item.Price;
            ProductName = item.ProductName;
            ProductUId = item.ProductUId;
            PromotionalPrice = item.PromotionalPrice;
            Quantity = item.Quantity;
            SellPrice = item.SellPrice;
            TagItems = item.TagItems;
            ticketItem = item.ticketItem;
            TotalAmount = item.TotalAmount;
            TotalOriAmount = item.TotalOriAmount;
        }

        /// <summary>
        /// Keeps the V_TicketItem the display values were built from, so InitData can carry it
        /// across to another instance.
        /// </summary>
        internal V_TicketItem ticketItem { get; set; }

        public long ProductUId { get; set; }

        public string ProductName
        {
            get { return productName; }
            set
            {
                productName = value;
                RaiseNotifyPropertyChanged("ProductName");
            }
        }

        public string Price
        {
            get { return price; }
            set
            {
                price = value;
                RaiseNotifyPropertyChanged("Price");
            }
        }
        public string Quantity
        {
            get { return quantity; }
            set
            {
                quantity = value;
                RaiseNotifyPropertyChanged("Quantity");
            }
        }
        public string PromotionalPrice
        {
            get { return promotionalPrice; }
            set
            {
                promotionalPrice = value;
                RaiseNotifyPropertyChanged("PromotionalPrice");
            }
        }

        public string SellPrice
        {
            get { return sellPrice; }
            set
            {
                sellPrice = value;
                RaiseNotifyPropertyChanged("SellPrice");
            }
        }
        public string TotalAmount
        {
            get { return totalAmount; }
            set
            {
                totalAmount = value;
                RaiseNotifyPropertyChanged("TotalAmount");
            }
        }
        public string TotalOriAmount
        {
            get { return totalOriAmount; }
            set
            {
                totalOriAmount = value;
                RaiseNotifyPropertyChanged("TotalOriAmount");
            }
        }
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                RaiseNotifyPropertyChanged("IsSelected");
            }
        }

        public List<CustomerDisplayPackItemViewModel> PackageItems
        {
            get { return packageItems; }
            set
            {
                packageItems = value;
                RaiseNotifyPropertyChanged("PackageItems");
                // IsHavePackageItems is computed from this list, so its notification is raised
                // here. Items added to the existing list raise no notification for either
                // property.
                RaiseNotifyPropertyChanged("IsHavePackageItems");
            }
        }

        public bool IsHavePackageItems
        {
            get
            {
                if (PackageItems == null)
                    return false;
                // Null and empty both read false.
                return PackageItems.Count() > 0;
            }
        }

        public List<CustomerDisplayPackItemViewModel> TagItems
        {
            get { return tagItems; }
            set
            {
				tagItems = value;
                RaiseNotifyPropertyChanged("TagItems");
                // Same pairing as PackageItems: IsHaveTagItems only re-reads when the whole list
                // is replaced.
                RaiseNotifyPropertyChanged("IsHaveTagItems");
            }
        }

        public bool IsHaveTagItems
        {
            get
            {
                if (TagItems == null)
                {
                    return false;
                }
				else
                {
                    return TagItems.Count() > 0;
                }
            }
        }

        public bool IsViewShow
        {
            get { return isViewShow; }
            set
            {
                isViewShow = value;
                RaiseNotifyPropertyChanged("IsViewShow");
            }
        }
    }
}
