/*
 * Builds the read-only detail view of one web order: the constructor stores the order, and
 * InitData derives a caption, a one-line amount breakdown, a payment summary and a numbered list
 * of item rows from it. The amount breakdown adds product prices to attribute surcharges from
 * GetTotalOriAttributeAmount, which prices attributes against the product attribute repository. It
 * then appends each non-zero fee and shows whatever separates that sum from the order total as a
 * discount. GetPaymenthod turns the order's pay type and payment method into a display label.
 * CloseCommand closes the hosting window once one has been assigned to OrderDetailWindow.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PeltaLin.WebOrderModule.PickUpNotice.ViewModels
{
    public class OrderDetailViewModel : Bindable
    {
        /// <summary>
        /// 父窗体
        /// </summary>
        public UIKit.Controls.WindowEx OrderDetailWindow { get; set; }

        public OrderDetailViewModel(Domain.Objects.SocketOrder socketOrder)
        {
            // Order must be set before InitData, because InitData reads the backing field order
            // for the caption and the points-to-cash text.
            Order = socketOrder;
            InitData(socketOrder);
        }

        private void InitData(Domain.Objects.SocketOrder socketOrder)
        {
            // With a null order or no items, Caption, TicketAmountDetail, PaymentDetail and
            // ProductItems are never set and stay null.
            if (socketOrder != null && socketOrder.orderItems != null && socketOrder.orderItems.Count > 0)
            {
                this.Caption = LocalizeExtensions.Localize("单号：") + this.order.OrderNO;
                decimal productAmount, totalAttributeAmount;
                // Both totals start at zero; in the product sum below, a null ProductQuantity
                // counts as 0, so that item adds nothing.
                productAmount = totalAttributeAmount = 0;
                //商品总额
                productAmount = socketOrder.orderItems.Sum(T => T.ProductEShopSellPrice * Convert.ToDecimal(T.ProductQuantity ?? 0));

                //计算附加属性费用
                totalAttributeAmount = this.GetTotalOriAttributeAmount(socketOrder.orderItems);

                // The breakdown starts with products plus attribute surcharges, then appends each
                // fee only when it is non-zero, all formatted to two decimals.
                this.TicketAmountDetail = string.Format(LocalizeExtensions.Localize("商品总额 ￥{0:F2}"), productAmount + totalAttributeAmount);
                if (socketOrder.ShippingFee != 0)
                {
                    TicketAmountDetail += string.Format(LocalizeExtensions.Localize(" + 运费 ￥{0:F2}"), socketOrder.ShippingFee);
                }
                if (socketOrder.packageFee != 0)
                {
                    TicketAmountDetail += string.Format(LocalizeExtensions.Localize(" + 打包费 ￥{0:F2}"), socketOrder.packageFee);
                }
                if (socketOrder.ServiceFee != 0)
                {
                    TicketAmountDetail += string.Format(LocalizeExtensions.Localize(" + 服务费 ￥{0:F2}"), socketOrder.ServiceFee);
                }
                if (socketOrder.TaxFee != 0)
                {
                    TicketAmountDetail += string.Format(LocalizeExtensions.Localize(" + 税费 ￥{0:F2}"), socketOrder.TaxFee);
                }
                // The discount is the amount by which the listed amounts exceed the order total;
                // e.g. products 50, attributes 5, shipping 3, packaging 2, service and tax 0 with
                // TotalAmount 55 give 5, so ' - 折扣 ￥5.00' is appended before the total.
                decimal disAmount = productAmount + totalAttributeAmount + socketOrder.ShippingFee + socketOrder.packageFee + socketOrder.ServiceFee + socketOrder.TaxFee - socketOrder.TotalAmount;
                // A total equal to the listed sum adds no discount part at all.
                if (disAmount != 0)
                {
                    this.TicketAmountDetail += string.Format(LocalizeExtensions.Localize(" - 折扣 ￥{0:F2}"), disAmount);
                }
                this.TicketAmountDetail += string.Format(LocalizeExtensions.Localize(" = 订单总金额 ￥{0:F2}"), socketOrder.TotalAmount);

                //获取支付方式
                this.PaymentDetail = string.Format("{0} {1}", GetPaymenthod(socketOrder), PosTouch.AppConvert.ToMoney(socketOrder.TotalAmount));
                // The points-to-cash part is added only for a positive PointToMoney, showing the
                // money value and the points used.
                if (socketOrder.PointToMoney > 0)
                {
                    this.PaymentDetail += string.Format(LocalizeExtensions.Localize("+抵现{0}({1}积分)"), PosTouch.AppConvert.ToMoney(order.PointToMoney), order.UsedPoint);
                }
                // Rows are numbered from 1 in the order of orderItems.
                int index = 1;
                List<OrderDetailItemViewModel> items = new List<OrderDetailItemViewModel>();
                foreach (var item in socketOrder.orderItems)
                {
                    items.Add(new OrderDetailItemViewModel(item, index++));
                }
                this.ProductItems = new ObservableCollection<OrderDetailItemViewModel>(items);
            }
        }

        public string Caption { get; set; }

        private SocketOrder order;
        public SocketOrder Order
        {
            get { return order; }
            set { order = value; RaiseNotifyPropertyChanged("Order"); }
        }

        private string ticketAmountDetail;
        public string TicketAmountDetail
        {
            get { return ticketAmountDetail; }
            set { ticketAmountDetail = value; RaiseNotifyPropertyChanged("TicketAmountDetail"); }
        }

        private string paymentDetail;
        public string PaymentDetail
        {
            get { return paymentDetail; }
            set { paymentDetail = value; RaiseNotifyPropertyChanged("PaymentDetail"); }
        }

        private ObservableCollection<OrderDetailItemViewModel> productItems;
        public ObservableCollection<OrderDetailItemViewModel> ProductItems
        {
            get { return productItems; }
            set { productItems = value; RaiseNotifyPropertyChanged("ProductItems"); }
        }

        public IViewCommand CloseCommand
        {
            get
            {
                // A new command is built on each read; with no window assigned it does nothing,
                // otherwise it sets DialogResult to false before closing the window.
                return new ActionCommand(p =>
                {
                    if (OrderDetailWindow != null)
                    {
                        OrderDetailWindow.DialogResult = false;
                        OrderDetailWindow.Close();
                    }
                });
            }
        }

        /// <summary>
        /// Sums attribute surcharges over all items: each item attribute is matched by uid against
        /// the full product attribute list, and its attributeValue, if it parses as a decimal, is
        /// multiplied by the attribute quantity; a null or empty item list gives 0.
        /// </summary>
        private decimal GetTotalOriAttributeAmount(List<SocketOrderItem> items)
        {
            if (items == null || items.Count == 0)
            {
                return 0;
            }
            decimal attriTotalAmount = 0;
            decimal originalAttriTotalAmount = 0;
            // The attribute list is fetched once per call and then searched for every item
            // attribute.
            var allAttributes = ObjectsContainer.GetObject<IProductAttributeRepository>().GetProductAttributeAll();
            foreach (var item in items)
            {
                item.ConvertProductAttributeTOComment(ref originalAttriTotalAmount);

                if (item.OrderItemAttributes != null && item.OrderItemAttributes.Count > 0)
                {
                    foreach (var itemAttrubute in item.OrderItemAttributes)
                    {
                        // An unknown uid or a null attribute list leaves this null, so TryParse
                        // fails and the attribute adds nothing.
                        var discountRuleAmount = allAttributes != null ? allAttributes.FirstOrDefault(t => t.uid == itemAttrubute.uid)?.attributeValue : null;
                        decimal tmp;
                        tmp = 0;
                        if (decimal.TryParse(discountRuleAmount, out tmp))
                        {
                            // A null quantity counts as 1; e.g. attributeValue '2.5' with quantity
                            // 2 adds 5, and with no quantity it adds 2.5.
                            attriTotalAmount += tmp * (itemAttrubute.quantity ?? 1);//优化属性数量为小数的情况加入数量的计算
                        }
                    }
                }
            }

            return attriTotalAmount;
        }

        /// <summary>
        /// Returns the payment label, starting from the localized face-to-face payment text as the
        /// default.
        /// </summary>
        private string GetPaymenthod(SocketOrder so)
        {
            var method = LocalizeExtensions.Localize("当面支付");
            // Pay types 0 and 1 keep the default unless the method is cash, matched either as
            // 'CASH' in any letter case or as the localized cash text, which switches the label to
            // cash on delivery.
            if (so.PayType == 0 || so.PayType == 1)
            {
                if (so.PaymentMethod?.ToUpper() == "CASH" || so.PaymentMethod == LocalizeExtensions.Localize("现金"))
                {
                    method = LocalizeExtensions.Localize("货到付款");
                }
            }
            else
            {
                // Pay type 2 with no method gets the online-payment label, which is then replaced
                // by a matching payment record or passed as the second argument to
                // PayMehodToText.Get.
                if (so.PayType == 2 && string.IsNullOrEmpty(so.PaymentMethod))
                {
                    method = LocalizeExtensions.Localize("在线支付");
                }

                // Looks up the configured payment whose PayMethod equals the order's method
                // exactly; its ShowName is used when non-empty, otherwise its PayName.
                var payMet = ObjectsContainer.GetObject<IPaymentRepository>().GetAllPayments(true, true, false).FirstOrDefault(T => T.PayMethod == so.PaymentMethod);
                if (payMet != null)
                {
                    method = !string.IsNullOrEmpty(payMet.ShowName) ? payMet.ShowName : payMet.PayName;
                }
                else
                {
                    // With no matching payment, the label comes from PosTouch.PayMehodToText.Get,
                    // given the method and the label chosen so far.
                    method = PosTouch.PayMehodToText.Get(so.PaymentMethod, method);
                }
            }
            return method;
        }
    }

    /// <summary>
    /// One row of the detail list, pairing an order item with its 1-based position.
    /// </summary>
    public class OrderDetailItemViewModel : Bindable
    {
        private SocketOrderItem item;

        public OrderDetailItemViewModel(SocketOrderItem socketOrderItem, int index)
        {
            Item = socketOrderItem;
            Index = index;
        }
        public int Index { get; set; }

        public SocketOrderItem Item
        {
            get { return item; }
            set { item = value; RaiseNotifyPropertyChanged("Item"); }
        }
    }
}
