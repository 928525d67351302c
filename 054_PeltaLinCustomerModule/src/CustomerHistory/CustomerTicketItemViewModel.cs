/*
 * Wraps one line of a past ticket for display in a customer's ticket history, together with its
 * product, derived discount figures and a list of remark lines. The constructor does the work in a
 * fixed order. It stores the item and product, derives the discount price and amount, builds
 * Remarks from the item and product, and then reads two display flags from system settings. Every
 * settable property raises a change notification, while the IsShow properties are recomputed each
 * time they are read. Most values are set once during construction.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PosTouch;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.CustomerModule.CustomerHistory
{
    public class CustomerTicketItemViewModel : Bindable
    {
        #region Properties
        public int Id { get; set; }
       
        /// <summary>
        /// 数量，条码，单位，款式
        /// </summary>
        private Domain.Objects.TicketAddRequestModel.TicketItem item;
        /// <summary>
        /// 数量，条码，单位，款式
        /// </summary>
        public Domain.Objects.TicketAddRequestModel.TicketItem Item
        {
            get
            {
                return item;
            }

            set
            {
                item = value;
                RaiseNotifyPropertyChanged("Item");
            }
        }

        /// <summary>
        /// Null unless the constructor receives a ticket item, because only that branch assigns it.
        /// </summary>
        private decimal? discountPrice;
        public decimal? DiscountPrice
        {
            get
            {
                return discountPrice;
            }
            set
            {
                discountPrice = value;
                RaiseNotifyPropertyChanged("DiscountPrice");
            }
        }

        /// <summary>
        /// Filled only by the constructor, from the item's total plus the per-unit discount times
        /// the quantity.
        /// </summary>
        public decimal? discountTotalAmount;
        public decimal? DiscountTotalAmount
        {
            get
            {
                return discountTotalAmount;
            }
            set
            {
                discountTotalAmount = value;
                RaiseNotifyPropertyChanged("DiscountTotalAmount");
            }
        }

        /// <summary>
        /// True whenever the item's discount percentage is not exactly 100.
        /// </summary>
        private bool isDiscount;
        public bool IsDiscount
        {
            get
            {
                return isDiscount;
            }
            set
            {
                isDiscount = value;
                RaiseNotifyPropertyChanged("IsDiscount");
            }
        }

        /// <summary>
        /// Holds the same product attribute6 value that InitRemarks appends as the last remark
        /// line; it is null when no product is given.
        /// </summary>
        private string size;
        public string Size {
            get
            {
                return size;
            }
            set
            {
                size = value;
                RaiseNotifyPropertyChanged("Size");
            }
        }
        /// <summary>
        /// 促销规则 Uid
        /// </summary>
        public long? discountRuleUid { get; set; }

        private Product product;
        public Product Product
        {
            get
            {
                return product;
            }
            set
            {
                product = value;
                RaiseNotifyPropertyChanged("Product");
            }
        }

        private string remark;
        public string Remark
        {
            get
            {
                return remark;
            }
            set
            {
                remark = value;
                RaiseNotifyPropertyChanged("Remark");
            }
        }

        private List<string> remarks;
        public List<string> Remarks
        {
            get
            {
                return remarks;
            }
            set
            {
                remarks = value;
                RaiseNotifyPropertyChanged("Remarks");
            }
        }

        private List<CustomerTicketItemViewModel> ticketItemsSub;
        public List<CustomerTicketItemViewModel> TicketItemsSub
        {
            get
            {
                return ticketItemsSub;
            }
            set
            {
                ticketItemsSub = value;
                RaiseNotifyPropertyChanged("TicketItemsSub");
            }
        }

        /// <summary>
        /// Uid，改为long?，解决最大值为2147483647的问题
        /// </summary>
        public long? GroupUId { get; set; }

        /// <summary>
        /// 查看是否显示条形码
        /// </summary>
        public bool IsShowBarcode
        {
            // Recomputed on every read from the current Product and raises no notification of its
            // own; it is false when there is no product or its barcode is empty.
            get
            {
                return !string.IsNullOrEmpty(Product?.barcode);
            }
        }

        /// <summary>
        /// 查看是否显示备注
        /// </summary>
        public bool IsShowRemarks
        {
            // False both when Remarks is null and when the list is empty.
            get
            {
                return Remarks?.Any() == true;
            }
        }
        #endregion
        #region Constructors

        /// <summary>
        /// Product must be assigned before InitRemarks, because the industry and attribute6 remark
        /// lines read it. A null ticketItem skips remarks and discounts, so Remarks stays null, but
        /// settings are still loaded.
        /// </summary>
        public CustomerTicketItemViewModel(Domain.Objects.TicketAddRequestModel.TicketItem ticketItem, Product p = null)
        {
            Item = ticketItem;
            Product = p;
            Size = p?.attribute6;
            Remark = ticketItem?.remark?.remark;
            if (ticketItem != null)
            {
                this.InitRemarks(ticketItem);
                    // The discount is a percentage. For example, a sellPrice of 20 with a discount
                    // of 80 gives 20 * 80 / 100 = 16.
                    DiscountPrice = ticketItem.sellPrice * ticketItem.discount / 100;
                    // Adds back the amount taken off. Continuing the example with quantity 2 and
                    // totalAmount 32: 32 + (20 − 16) * 2 = 40.
                    DiscountTotalAmount = ticketItem.totalAmount + (ticketItem.sellPrice - discountPrice) * (ticketItem.quantity);
                    IsDiscount = ticketItem.discount!=100;
            }
                
            // Runs whether or not an item was given, so the two settings flags are always read
            // from the repository.
            InitSettings();
        }


        /// <summary>
        /// Rebuilds Remarks from scratch as display lines, in this order: guiders, attributes,
        /// industry product attributes, the item remark, batch costs, the batch number and product
        /// attribute6.
        /// </summary>
        private void InitRemarks(Domain.Objects.TicketAddRequestModel.TicketItem ticketItem)
        {
            // Threshold for showing an attribute's quantity; only quantities above 1 get an "x"
            // suffix.
            int scale = 1;
            Remarks = new List<string>();
            if (ticketItem?.saleGuiderList?.Any() == true)
            {
                List<string> guiderInfos = new List<string>();
                foreach (var guider in ticketItem.saleGuiderList)
                {
                    // Each guider becomes "name jobNumber". All guiders are then joined with "、"
                    // into a single line behind the localized guider prefix.
                    guiderInfos.Add($"{guider.GuiderName} {guider.GuiderJobNumber}");
                }
                Remarks.Add($"{"导购 ".Localize()}{string.Join("、", guiderInfos.ToArray())}");
            }

            if (ticketItem?.ticketItemAttributes?.Any() == true)
            {
                // Each attribute gives one line: its name, its value as money when the value is
                // non-empty, and "x" plus the quantity when that exceeds 1. For example, value "2"
                // with quantity 3 adds the money form of 2 followed by "x3". A non-empty value
                // that is not a number makes Convert.ToDecimal throw.
                foreach(var attribute in ticketItem.ticketItemAttributes)
                {
                    //不是所有时候价格都为空 V8.5-中餐-快速选择价格 
                    Remarks.Add($"{attribute.attributeName}{(string.IsNullOrEmpty(attribute.attributeValue) ? "" : (AppConvert.ToMoney(Convert.ToDecimal(attribute.attributeValue))))}{(attribute.quantity > scale ? ("x" + attribute.quantity?.ToString("0.##")) : "")}");
                }
            }
            
            //drug处方药添加医保编码字段和处方药数量
            if (PosClientContext.IndustryVersion == IndustryVersion.Pharmacy || PosClientContext.IndustryVersion == IndustryVersion.SNACK_CATERING)
            {
                // attribute1 is shown only when it is non-empty and is neither "y" nor "n".
                if(!string.IsNullOrEmpty(this.Product?.attribute1))
                {
                    if (this.Product?.attribute1 != "y")
                    {
                        if (this.Product?.attribute1 != "n")
                        {
                            Remarks.Add(this.Product?.attribute1);
                        }
                       
                    }
                }
                

                // attribute2 is added as-is whenever it is non-empty, with no filtering.
                if(!string.IsNullOrEmpty(this.Product?.attribute2))
                {
                     Remarks.Add(this.Product?.attribute2);
                }
            }

            // The item remark appears both here and in the Remark property set by the constructor.
            if(!string.IsNullOrEmpty(ticketItem?.remark?.remark))
            {
                Remarks.Add(ticketItem.remark?.remark);
            }

            if (ticketItem?.batchCosts?.Any() == true)
            {
                // Joins every batch as "batchNo*cost" with ";", with cost trimmed to at most three
                // decimals. For example, B1 at 1.5 and B2 at 2 give "B1*1.5;B2*2".
                Remarks.Add($"{"批次：".Localize()}{string.Join(";", ticketItem.batchCosts.Select(o => o.batchNo + "*" + o.cost.ToString("0.###")))}");
            }

            // 添加批次信息显示
            if (!string.IsNullOrEmpty(ticketItem?.batchNo))
            {
                // Independent of batchCosts, so an item with both gets two batch lines.
                Remarks.Add($"{"批次：".Localize()}{ticketItem.batchNo}");
            }

            //添加颜色尺码信息显示
            if (!string.IsNullOrEmpty(product?.attribute6))
            {
                // Reads the backing field, which the constructor has already set through Product.
                this.Remarks.Add(product.attribute6);
            }
            
        }

        #endregion

        #region Methods

        private void InitSettings()
        {
            // Fetches the settings repository from the object container on each construction. Both
            // flags come from EqualsValue, comparing their setting keys with "1".
            ISystemSettingRepository repo = ObjectsContainer.GetObject<ISystemSettingRepository>();
            IsProductForBarcode = repo.EqualsValue(
                SystemSettingKey.ProductForBarcode, "1", "1");
            IsProductForTotalAmount = repo.EqualsValue(
                SystemSettingKey.ProductForTotalAmount, "1", "1");
        }

        #endregion

        public bool IsProductForBarcode
        {
            get
            {
                return isProductForBarcode;
            }

            set
            {
                isProductForBarcode = value;
                RaiseNotifyPropertyChanged("IsProductForBarcode");
            }
        }

        private bool isProductForBarcode;

        public bool IsProductForTotalAmount
        {
            get
            {
                return isProductForTotalAmount;
            }

            set
            {
                isProductForTotalAmount = value;
                RaiseNotifyPropertyChanged("IsProductForTotalAmount");
            }
        }

        public bool IsShowAttribute5
        {
            get
            {
                    // True only for the Pharmacy industry version, evaluated on each read.
                    return ((PosClientContext.IndustryVersion == IndustryVersion.Pharmacy) ? true : false);
            }
        }

        private bool isProductForTotalAmount;

        #region 商品图片
        /// <summary>
        /// 图片路径
        /// </summary>
        public string ProductImagePath { get; set; }

        /// <summary>
        /// Raises a notification when set. ProductImagePath and IsShowProductImag are separate
        /// values and are not derived from it.
        /// </summary>
        private System.Windows.Media.ImageSource productImage;
        /// <summary>
        /// 图片
        /// </summary>
        public System.Windows.Media.ImageSource ProductImage
        {
            get
            {
                return productImage;
            }
            set
            {
                productImage = value;
                this.RaiseNotifyPropertyChanged("ProductImage");
            }
        }

        private bool isShowProductImag;
        /// <summary>
        /// 是否显示图片
        /// </summary>
        public bool IsShowProductImag
        {
            get
            {
                return isShowProductImag;
            }
            set
            {
                isShowProductImag = value;
                this.RaiseNotifyPropertyChanged("IsShowProductImag");
            }
        }
        #endregion
    }
}
