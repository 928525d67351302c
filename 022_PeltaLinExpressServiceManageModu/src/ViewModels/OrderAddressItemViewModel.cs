/*
 * Presents one mailing address as it applies to one ticket item: display fields are copied from
 * the address, and the quantity allocated to that item is found by matching the address's product
 * lines to the item's uid. If that match fails, the constructor decides whether a mismatch should
 * be flagged and logged. Edits to Quantity are validated against the owning OrderItemViewModel,
 * and failures are shown through the message controller. GetOrderItem turns the allocation into a
 * request line for submission, and DeleteAddress removes the address on the server after the user
 * confirms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.ExpressServiceManageModule.ViewModels
{
    public class OrderAddressItemViewModel : Bindable
    {
        /// <summary>
        /// Source address; OrderViewModel.BuildOrder reads its uid through the OrderAddress
        /// property to pair addresses with item rows.
        /// </summary>
        internal OrderAddress orderAddress;

        /// <summary>
        /// Display-only form: no order item is attached, so Quantity edits skip validation and
        /// GetOrderItem needs the other constructor.
        /// </summary>
        public OrderAddressItemViewModel(OrderAddress orderAddress)
        {
            this.orderAddress = orderAddress;
            Init(orderAddress);
        }

        /// <summary>
        /// ticketItemUids holds the uids of the local ticket items. A product line with the same
        /// product but a uid outside that set means the line points at another copy of the ticket.
        /// </summary>
        public OrderAddressItemViewModel(OrderAddress orderAddress,
            OrderItemViewModel orderItemViewModel, ISet<long> ticketItemUids,
            IMessageController messageController)
            : this(orderAddress)
        {
            var items = orderAddress.productItems == null
                            ? null
                            : orderAddress.productItems.ToList();
            if (items != null && items.Any())
            {
                // An exact uid match supplies the quantity, written to the field so the setter's
                // validation and alerts do not run during construction.
                var item = items.FirstOrDefault(o => o.ticketItemUid == orderItemViewModel.ticketItem.UId);
                if (item != null)
                {
                    this.quantity = item.quantity;
                }
                else
                {
                    // Example: local item uid 7, product 3; mailing line uid 9, product 3; set
                    // {7}. Uid 9 is not in the set, so the line is a candidate, the error flag is
                    // set and quantity stays 0. If 9 were in the set, that line would belong to
                    // another local item and nothing is flagged.
                    var candidateItems = items.Where(o=>o.productUid == orderItemViewModel.ticketItem.ProductUId && 
                            (ticketItemUids == null || !ticketItemUids.Contains(o.ticketItemUid))).ToList();
                    if (candidateItems.Any())
                    {
                        this.HasAssociationError = true;
                        LoggerFactory.GetLogger().ErrorAsync(string.Format("邮寄商品明细关联异常，销售单：{0}，地址UID：{1}，商品UID：{2}，本地明细UID：{3}，邮寄明细UID：{4}", orderAddress.ticketSN, orderAddress.uid, orderItemViewModel.ticketItem.ProductUId, orderItemViewModel.ticketItem.UId, string.Join(",", candidateItems.Select(o=>o.ticketItemUid.ToString()))));
                    }
                }
            }
            else if (orderAddress.status != OrderAddressStatus.Unconfirmed)
            {
                // An address with no product lines is expected only while Unconfirmed; any other
                // status means its lines are missing.
                this.HasAssociationError = true;
                LoggerFactory.GetLogger().ErrorAsync(string.Format("邮寄商品明细缺失，销售单：{0}，地址UID：{1}，商品UID：{2}，本地明细UID：{3}", orderAddress.ticketSN, orderAddress.uid, orderItemViewModel.ticketItem.ProductUId, orderItemViewModel.ticketItem.UId));
            }

            // Once these are set, later Quantity edits are validated.
            this.orderItemViewModel = orderItemViewModel;
            this.messageController = messageController;
        }

        public string Address { get; set; }
        public string Recipient { get; set; }
        public OrderAddressStatus Status { get; set; }
        public string Remark { get; set; }
        public string ExpressNo { get; set; }
        public string MailingNo { get; set; }
        public DateTime CreateTime { get; set; }
        
        /// <summary>
        /// Set only by the constructor; read-only afterwards.
        /// </summary>
        public bool HasAssociationError { get; private set; }

        private decimal quantity;

        public decimal Quantity
        {
            get
            {
                return this.quantity;
            }
            set
            {
                // An unchanged value returns early, so there is no change notification and no
                // repeated alert.
                if (this.quantity == value)
                    return;
                // The flag is cleared before re-checking; CheckQuantity sets it again if the new
                // value fails.
                QuantityError = false;
                this.RaiseNotifyPropertyChanged(ref this.quantity, value);
                if (this.orderItemViewModel != null)
                {
                    this.CheckQuantity();
                }
            }
        }

        private bool quantityError;

        public bool QuantityError
        {
            get
            {
                return this.quantityError;
            }
            set
            {
                this.RaiseNotifyPropertyChanged(ref this.quantityError, value);
            }
        }

        /// <summary>
        /// A negative value is rejected here. Anything else is judged by the owning item's
        /// CheckQuantity, which supplies its own error text for the alert.
        /// </summary>
        private void CheckQuantity()
        {
            string error;
            if (Quantity < 0)
            {
                error = LocalizeExtensions.Localize("商品配送数量不能小于0！");
                QuantityError = true;
                this.messageController?.Alert(error);
                return;
            }
            if (!this.orderItemViewModel.CheckQuantity(out error))
            {
                QuantityError = true;
                this.messageController?.Alert(error);
            }
        }


        private OrderItemViewModel orderItemViewModel;

        // 不对外暴露，用于内部使用
        internal OrderAddress OrderAddress { get { return this.orderAddress; } }
        private IMessageController messageController;

        private void Init(OrderAddress orderAddress)
        {
            if (orderAddress == null) return;
            // Joins name and phone with a space, e.g. "Li 138000".
            this.Recipient = string.Format("{0} {1}", orderAddress.recipient, orderAddress.recipientTel);
            this.Address = orderAddress.GetFullAddress();
            this.Status = orderAddress.status;
            this.CreateTime = orderAddress.sysCreateTime;
            this.Remark = orderAddress.remark;
            this.ExpressNo = orderAddress.expressNo;
            this.MailingNo = orderAddress.mailingNo;
        }

        /// <summary>
        /// Builds the submission line from the ticket item's attributes, grouped by attribute uid.
        /// The first entry supplies package and price; price is discountPrice, else attributeValue
        /// parsed as a decimal (0 if unparsable). Quantities are summed with null counted as 1.
        /// Example: two entries for uid 5 with quantities null and 2, no discount, value "1.5" give
        /// quantity 3, sellprice 1.5, subtotal 4.5.
        /// </summary>
        internal MailingItem.OrderItem GetOrderItem()
        {
            var attributeItems = new List<MailingItem.ProductAttributeItem>();
            var productAttributes = this.orderItemViewModel.ticketItem.GetProductAttributes();
            if (productAttributes != null)
            {
                foreach (var group in productAttributes.GroupBy(o => o.uid))
                {
                    var first = group.FirstOrDefault();
                    decimal val;
                    decimal.TryParse(first.attributeValue, out val);
                    var sellprice = first.discountPrice.GetValueOrDefault(val);
                    var quantity = group.Sum(o => o.quantity.GetValueOrDefault(decimal.One));
                    if (first != null)
                        attributeItems.Add(new MailingItem.ProductAttributeItem()
                                               {
                                                   packageUid = first.packageUid,
                                                   productAttributeUid = first.uid,
                                                   quantity = quantity,
                                                   sellprice = sellprice,
                                                   subtotal = sellprice * quantity
                                               });
                }
            }
            var item = new MailingItem.OrderItem()
                           {
                               productUid = this.orderItemViewModel.ticketItem.ProductUId,
                               quantity = this.Quantity,
                               ticketItemUid = this.orderItemViewModel.ticketItem.UId,
                               sellprice = this.orderItemViewModel.ticketItem.SellPrice,
                               productAttributes = attributeItems
                           };
            return item;
        }

        /// <summary>
        /// Only Unconfirmed addresses can be deleted, and only after an OK/Cancel prompt showing
        /// the address. The outcome is reported by alert; this view model's Status and its parent
        /// lists are not updated here.
        /// </summary>
        internal void DeleteAddress()
        {
            var controller = InstanceFactory.Current.GetInstance<IMessageController>(null, false);
            if (this.Status != OrderAddressStatus.Unconfirmed)
            {
                controller.Alert(LocalizeExtensions.Localize("非“待确认”状态无法删除！"));
                return;
            }
            var result = controller.OKCancel(LocalizeExtensions.Localize("确认删除以下地址！") + Environment.NewLine + this.Address);
            if (result == MessageBoxResult.OK)
            {
                var orderAddressService = InstanceFactory.Current.GetInstance<IOrderAddressService>(null, false);
                var error = "";
                var success = orderAddressService.DelMailingAddressList(this.orderAddress.ticketSN, new long[] { this.orderAddress.uid },
                                                                        out error);
                if (!success && controller != null)
                {
                    controller?.Alert(error);
                }
                else
                    controller?.Alert(LocalizeExtensions.Localize("邮寄地址已删除！"));
            }
        }
    }
}
