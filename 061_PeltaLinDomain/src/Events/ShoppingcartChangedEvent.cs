/*
 * Declares the shopping cart change event. Its arguments carry the cart, the customer, a
 * payment-switch flag and an opaque State object. A subclass adds the cart and customer from
 * before the cart was cleared and a flag for a clear done by the user.
 */
using PeltaLin.Domain.Objects;
using System;

namespace PeltaLin.Domain.Events
{
    public class ShoppingcartChangedEvent : BaseEvent<ShoppingcartChangedEventArgs>
    { 
    }

    public class ShoppingcartChangedEventArgs : EventArgs
    {
        public ShoppingcartChangedEventArgs() { }

        /// <summary>
        /// Sets only State; the cart, customer and other fields keep their defaults until they are
        /// assigned.
        /// </summary>
        public ShoppingcartChangedEventArgs(object state)
        {
            State = state;
        }

        public V_Ticket Shoppingcart { get; set; }

        public Customer Customer { get; set; }

        /// <summary>
        /// 是否从点单界面切换到结算界面的时候
        /// </summary>
        public bool OnPayment { get; set; }

        /// <summary>
        /// 标志位。扫码工作站使用，用于识别是其它动作导致的购物车变化，不需要发送界面。
        /// </summary>
        public object State { get; set; }
    }

    public class ShoppingcartClearedEventArgs : ShoppingcartChangedEventArgs
    {
        public object OldShoppingcart { get; set; }

        public Customer OldCustomer { get; set; }

        public bool UserClear { get; set; }
    }
}
