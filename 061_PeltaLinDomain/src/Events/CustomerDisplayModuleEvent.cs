/*
 * Defines the customer display event and its argument object, which describes one update to the
 * customer-facing screen. Each constructor builds a different kind of update. These are a ticket
 * change with items, current item, total and customer; a system setting change; a payment QR code;
 * or a single-item price change. Every property declared here except the AI snapshot has a private
 * setter, so its value is fixed by whichever constructor was used. The event is reached through a
 * lazily created shared instance.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media.Imaging;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 客显事件
    /// </summary>
    public class CustomerDisplayModuleEvent : BaseEvent<CustomerDisplayModuleArgs>
    {
        private static CustomerDisplayModuleEvent current;

        public static CustomerDisplayModuleEvent Current
        {
            get
            {
                if (current == null)
                    current = new CustomerDisplayModuleEvent();
                return current;
            }
        }
    }

    /// <summary>
    /// 客显事件体
    /// </summary>
    public class CustomerDisplayModuleArgs : BaseWindowOwner
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public CustomerDisplayModuleArgs(EventOperateType operateType, EventAction eventAction = EventAction.Default, 
                                         List<V_TicketItem> items = null, V_TicketItem currentTicketItem = null, decimal totalAmount = 0m, Customer customer = null)
        {
            // Every optional argument defaults to empty: no items, no current item, a total of
            // zero and no customer, with Action set to EventAction.Default. SystemSettingKey keeps
            // its default value.
            this.OperateType = operateType;
            this.Action = eventAction;
            this.V_TicketItems = items;
            this.TotalAmount = totalAmount;
            this.Customer = customer;
            this.CurrentTicketItem = currentTicketItem;
        }


        /// <summary>
        /// Only SystemSettingKey is set here, so OperateType and Action keep their default values
        /// and every other value stays null or zero.
        /// </summary>
        public CustomerDisplayModuleArgs(SystemSettingKey settingKey)
        {
            this.SystemSettingKey = settingKey;
        }


        /// <summary>
        /// 构造函数.
        /// </summary>
        /// <param name="paymentQRCode"></param>
        /// <param name="paymentMethod"></param>
        /// <param name="image"></param>
        /// <param name="screenQRTotalAmount">只用于客显</param>
        public CustomerDisplayModuleArgs(string paymentQRCode, string paymentMethod, Image image = null, decimal? screenQRTotalAmount = null)
        {
            // The QR constructor fixes the type to Payment_QRCode and the action to Update.
            // Callers supply only the code, the method, an optional image and an optional amount.
            this.OperateType = EventOperateType.Payment_QRCode;
            this.Action = EventAction.Update;
            this.PaymentQRCode = paymentQRCode;
            this.PaymentMethod = paymentMethod;
            this.Image = image;
            this.ScreenQRTotalAmount = screenQRTotalAmount;
        }

        /// <summary>
        /// Used for a change to a single product's information: OperateType is fixed to
        /// TicketItem_InfoChange, while the caller chooses the action.
        /// </summary>
        public CustomerDisplayModuleArgs(EventAction eventAction, Product product, decimal? discountedAmount, decimal? subTotal)
        {
            this.OperateType = EventOperateType.TicketItem_InfoChange;
            this.Action = eventAction;
            this.ScreenProduct = product;
            this.ScreenDiscountedAmount = discountedAmount;
            // The subtotal goes into ScreenQRTotalAmount, the same property the QR constructor
            // fills with its on-screen total. OperateType tells which of the two meanings applies.
            this.ScreenQRTotalAmount = subTotal;
        }        
        /// <summary>
        /// 操作动作
        /// </summary>
        public EventAction Action { get; private set; }

        /// <summary>
        /// 操作类型
        /// </summary>
        public EventOperateType OperateType { get; private set; }

        /// <summary>
        /// 顾客对象
        /// </summary>
        public Customer Customer { get; private set; }

        /// <summary>
        /// 小票数据项集合
        /// </summary>
        public List<V_TicketItem> V_TicketItems { get; private set; }

        /// <summary>
        /// 当前小票条目
        /// </summary>
        public V_TicketItem CurrentTicketItem { get; private set; }

        /// <summary>
        /// 应付总额
        /// </summary>
        public decimal TotalAmount { get; private set; }

        /// <summary>
        /// 该单品的折后价
        /// </summary>
        public decimal? ScreenDiscountedAmount { get; private set; }

        /// <summary>
        /// 该单品的小计
        /// </summary>
        public decimal? ScreenQRTotalAmount { get; private set; }

        /// <summary>
        /// 系统参数
        /// </summary>
        public SystemSettingKey SystemSettingKey { get; private set; }

        /// <summary>
        /// 支付二维码
        /// </summary>
        public string PaymentQRCode { get; private set; }

        /// <summary>
        /// 支付类型
        /// </summary>
        public string PaymentMethod { get; private set; }
        /// <summary>
        /// 产品
        /// </summary>
        public Product ScreenProduct { get; private set; }

        /// <summary>
        /// 图片BITMAP
        /// </summary>
        public Image Image { get; private set; }

        /// <summary>
        /// AI摄像头快照
        /// </summary>
        public System.Windows.Media.Imaging.BitmapSource AIScanBitmapImage { get; set; }

    }
}
