/*
 * Turns one ticket item into a display row for the order detail dialog. The constructor copies the
 * item's fields, adds attribute text to the product name, and, when refund data is given, sets a
 * refund status line. Tags and RefundInfo raise change notifications, and IsShowRefundInfo is
 * derived from RefundInfo. ProductTagViewModel and RefundInfo are plain data holders.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using System.Collections.ObjectModel;

namespace PeltaLin.WebOrderModule.WriteOff.ViewModels
{
    public class ProductItemViewModel : Bindable
    {
        /// <summary>
        /// Name suffix rules: a non-empty attribute6 wins ("Tea" with "Large" becomes
        /// "Tea（Large）"). Otherwise, when attribute8 is "1", attribute1 and attribute2 are joined.
        /// A null SdkProduct leaves the plain name.
        /// </summary>
        public ProductItemViewModel(TicketItem ticketItem, RefundInfo refundDetailInfo = null)
        {
            ProductUid = ticketItem.ProductUId;
            ProductName = ticketItem.Name;
            if (ticketItem.SdkProduct != null)
            {
                if (!string.IsNullOrEmpty(ticketItem.SdkProduct.attribute6))
                {
                    ProductName += string.Format("（{0}）", ticketItem.SdkProduct.attribute6);
                }
                else if (ticketItem.SdkProduct.attribute8 == "1")
                {
                    ProductName += string.Format("（{0}，{1}）", ticketItem.SdkProduct.attribute1,ticketItem.SdkProduct.attribute2);
                }
            }
            Barcode = ticketItem.Barcode;
            Quantity = ticketItem.Quantity;
            Remark = ticketItem.Remark;

            // State 1 yields the refund-in-progress text and state 2 the returned text, each with
            // the quantity. Any other state, or no refund data, leaves RefundInfo null, so
            // IsShowRefundInfo is false.
            if (refundDetailInfo != null)
            {
                if (refundDetailInfo.RefundState == 1)
                {
                    RefundInfo = string.Format("退款中 数量 {0}".Localize(), refundDetailInfo.RefundQuantity);
                }
                else if (refundDetailInfo.RefundState == 2)
                {
                    RefundInfo = string.Format("已退货 数量 {0}".Localize(), refundDetailInfo.RefundQuantity);
                }
            }
        }

        ObservableCollection<ProductTagViewModel> tags;
        public ObservableCollection<ProductTagViewModel> Tags
        {
            get
            {
                return tags;
            }
            set
            {
                tags = value;
                RaiseNotifyPropertyChanged("Tags");
            }
        }

        public long ProductUid { get; set; }
        public string ProductName { get; set; }
        public string Barcode { get; set; }
        public decimal Quantity { get; set; }
        public string Remark { get; set; }

        string refundInfo;
        /// <summary>
        /// The setter also raises IsShowRefundInfo because that property is computed from this one
        /// and has no setter of its own.
        /// </summary>
        public string RefundInfo { 
            get
            {
                return refundInfo;
            }
            set
            {
                refundInfo = value;
                RaiseNotifyPropertyChanged("RefundInfo");
                RaiseNotifyPropertyChanged("IsShowRefundInfo");
            }
        }

        public bool IsShowRefundInfo
        {
            get
            {
                return !string.IsNullOrEmpty(RefundInfo);
            }
        }
    }


    public class ProductTagViewModel
    {
        public string Name { get; set; }
        public decimal Price { get; set; }
        public string Detail { get; set; }
    }

    public class RefundInfo
    {
        public long ProductUid { get; set; }
        public decimal RefundQuantity { get; set; }
        public int RefundState { get; set; }
    }
}
