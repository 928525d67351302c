/*
 * Wraps one ticket line for the mailing screen. It copies the line's barcode, name, tag text,
 * remark and quantity into bindable properties. It builds one OrderAddressItemViewModel for each
 * address not marked Deleted, handing each one this line, the shared set of ticket item ids and
 * the message controller. CheckQuantity checks the quantities entered on those address items
 * against the line's own quantity.
 */
using System.Collections.Generic;
using System.Linq;

using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
namespace PeltaLin.ExpressServiceManageModule.ViewModels
{
    public class OrderItemViewModel : Bindable
    {
        internal TicketItem ticketItem;
        public OrderItemViewModel(TicketItem ticketItem, IEnumerable<OrderAddress> orderAddresses, ISet<long> ticketItemUids, IMessageController messageController)
        {
            this.ticketItem = ticketItem;

            InitTicketItemInfo(ticketItem);

            // When orderAddresses is null, addressItems is never assigned and OrderAddressItems
            // returns null.
            if (orderAddresses != null)
            {
                List<OrderAddressItemViewModel> addressItems = new List<OrderAddressItemViewModel>();
                foreach (var item in orderAddresses)
                {
                    if (item.status == OrderAddressStatus.Deleted)
                        continue;

                    var addressItem = new OrderAddressItemViewModel(item, this, ticketItemUids, messageController);
                    addressItems.Add(addressItem);
                }

                this.addressItems = addressItems;
            }
        }

        public string Barcode { get; set; }

        public string ProductName { get; set; }

        public string Remark { get; set; }
        public string ProductAttributesText { get; set; }

        public decimal Quantity { get; set; }

        private IEnumerable<OrderAddressItemViewModel> addressItems;
        public IEnumerable<OrderAddressItemViewModel> OrderAddressItems { get { return this.addressItems; } }

        void InitTicketItemInfo(TicketItem ticketItem)
        {
            this.Barcode = ticketItem.Barcode;
            this.ProductName = ticketItem.Name;
            this.ProductAttributesText = ticketItem.GetTag();
            this.Remark = ticketItem.Remark;
            this.Quantity = ticketItem.Quantity;
        }

        /// <summary>
        /// Returns false with a localized message when any address quantity is negative, or when
        /// the address quantities add up to more than the line quantity; a total equal to or below
        /// it passes. Example: a line quantity of 5 with address quantities 2 and 3 passes, while 2
        /// and 4 (total 6) fails.
        /// </summary>
        internal bool CheckQuantity(out string msg)
        {
            msg = string.Empty;
            if (this.OrderAddressItems.Any(o => o.Quantity < 0))
            {
                msg = LocalizeExtensions.Localize("商品配送数量不能小于0！");
                return false;
            }
            if (this.OrderAddressItems.Sum(o => o.Quantity) > this.Quantity)
            {
                msg = LocalizeExtensions.Localize("商品配送数量有误请检查！");
                return false;
            }
            return true;
        }
    }
}
