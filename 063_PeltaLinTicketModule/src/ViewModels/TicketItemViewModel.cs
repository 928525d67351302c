/*
 * Prepares one ticket request item for display. It computes a discounted unit price and a
 * discounted total, and collects human-readable remark lines: sale guiders, attributes, product
 * attributes, the item remark and batch information. It also reads two system settings that switch
 * display options. Setting Product passes its attribute6 through Size, which appends it to
 * Remarks, so Remarks can grow after construction. IsShowBarcode and IsShowRemarks are derived on
 * read from Product and Remarks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using System.Windows;
using PeltaLin.Domain.Objects;
using static PeltaLin.Domain.Objects.SystemSettingKey;
using PeltaLin.UIKit.Controls;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PosTouch;

namespace PeltaLin.TicketModule.ViewModels
{
    public class TicketItemViewModel: Bindable
    {
        private Domain.Objects.TicketAddRequestModel.TicketItem item;
        private decimal? discountPrice;

        /// <summary>
        /// Public backing field for DiscountTotalAmount; writing it directly raises no change
        /// notification.
        /// </summary>
        public decimal? discountTotalAmount;

        private bool isDiscount;
        private string size;
        private Domain.Objects.Product product;
        private List<string> remarks;
        private List<TicketItemViewModel> ticketItemsSub;
        private bool isProductForBarcode;

        private bool isProductForTotalAmount;

        public TicketItemViewModel(Domain.Objects.TicketAddRequestModel.TicketItem ticketItem)
        {
            Item = ticketItem;
            if (ticketItem != null)
            {
                // discount is a percentage of sellPrice. For example, sellPrice 50 with discount
                // 80 gives 40.
                DiscountPrice = (Item.sellPrice * Item.discount / 100);

                decimal ta = Item.totalAmount;
                // This uses the discountPrice field set just above, so the order matters. For
                // example, totalAmount 80, sellPrice 50, discountPrice 40 and quantity 2 give 80 +
                // 10 × 2 = 100.
                DiscountTotalAmount = ta + (Item.sellPrice - discountPrice) * Item.quantity;
                // IsDiscount is true unless discount is exactly 100, which means full price.
                IsDiscount = Item.discount != 100;
                // Remarks is only created for a non-null item; otherwise it stays null and
                // IsShowRemarks returns false.
                Remarks = new List<string>();
                if (ticketItem.saleGuiderList != null && ticketItem.saleGuiderList.Any())
                {
                    var guiders = new List<string>();
                    foreach (var g in ticketItem.saleGuiderList)
                    {
                        // Each guider is written as name, a space and job number, and the list is
                        // joined with "、" after a localized prefix.
                        guiders.Add(g.GuiderName + " " + g.GuiderJobNumber);
                    }
                    Remarks.Add("导购 ".Localize()+string.Join("、", guiders.ToArray()));
                }
                if (ticketItem.ticketItemAttributes!=null&&ticketItem.ticketItemAttributes.Any())
                {
                    foreach (var pa in ticketItem.ticketItemAttributes)
                    {
                        // A non-empty attribute value is parsed with Convert.ToDecimal and
                        // formatted as money right after the name. A value that is not a number
                        // makes Convert.ToDecimal throw FormatException.
                        Remarks.Add(((ProductAttribute)pa).attributeName + (string.IsNullOrEmpty(pa.attributeValue) ? "" : AppConvert.ToMoney(Convert.ToDecimal(pa.attributeValue), false)));
                    }
                }
                // The values "y" and "n" are skipped; any other non-empty productAttribute1 text
                // is shown as a remark.
                if (!string.IsNullOrEmpty(ticketItem.productAttribute1) && ticketItem.productAttribute1 != "y" && ticketItem.productAttribute1 != "n")
                {
                    Remarks.Add(ticketItem.productAttribute1);
                }
                if (!string.IsNullOrEmpty(ticketItem.productAttribute2))
                {
                    Remarks.Add(ticketItem.productAttribute2);
                }
                if (!string.IsNullOrEmpty(ticketItem.remark?.remark))
                {

                    Remarks.Add(ticketItem.remark?.remark);
                }
                if (ticketItem.batchCosts != null && ticketItem.batchCosts.Any())
                { 
                    // Each batch is written as batchNo*cost, with cost to at most three decimals,
                    // and batches are joined by ";". For example, batch B1 with cost 2.50 gives
                    // "B1*2.5".
                    Remarks.Add("批次：".Localize() + string.Join(";", ticketItem.batchCosts.Select(o => o.batchNo + "*" + o.cost.ToString("0.###"))));
                }
                // This check is independent of batchCosts, so both batch remarks can appear
                // together.
                if (!string.IsNullOrEmpty(ticketItem.batchNo))
                {
                    Remarks.Add("批次：".Localize() + ticketItem.batchNo);
                }
            }
            // Runs even for a null item, so the two display flags are always read.
            InitSettings();
        }
        public int Id { get; set; }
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

        public string Size
        {
            get
            {
                return size;
            }
            set
            {
                size = value;
                // Each non-empty assignment appends another entry, so setting the same size twice
                // lists it twice.
                if (!string.IsNullOrEmpty(size))
                {
                    Remarks.Add(size);
                }
                RaiseNotifyPropertyChanged("Size");
            }
        }

        public Product Product
        {
            get
            {
                return product;
            }
            set
            {
                product = value;
                // The null-conditional means a null product clears Size without adding a remark.
                Size = product?.attribute6;
                RaiseNotifyPropertyChanged("Product");
            }
        }
        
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

        public List<TicketItemViewModel> TicketItemsSub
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
        /// 优惠 规则
        /// </summary>
        public long? discountRuleUid { get; set; }
        public bool IsShowBarcode
        {
            get
            {
                return !string.IsNullOrEmpty(Product?.barcode);
            }
        }
        public bool IsShowRemarks
        {
            get
            {
                // A null Remarks list counts as no remarks.
                return Remarks?.Any() ?? false;
            }
        }
        
        void InitSettings()
        {
            var settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            // Both flags come from EqualsValue on the system setting repository, checked against
            // "1".
            IsProductForBarcode = settingRepository.EqualsValue(Enhanceroductlist, "1", "1");
            IsProductForTotalAmount = settingRepository.EqualsValue(Enhanceroductlistorpricecolumn, "1", "1");
        }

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
    }
}
