using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 购物车签合完成事件参数
    /// </summary>
    public class ShoppingcartCheckoutResponsedEventArgs : ShoppingcartChangedEventArgs
    {
        /// <summary>
        /// 签合结果
        /// </summary>
        public ICheckoutResponseModel CheckoutResponse { get; set; }
    }

    /// <summary>
    /// 购物车客户改变事件参数
    /// </summary>
    public class ShoppingcartCustomerChangedEventArgs : EventArgs
    {
        /// <summary>
        /// 改变后的顾客
        /// </summary>
        public Customer NewCustomer { get; set; }
        /// <summary>
        /// 改变前的顾客
        /// </summary>
        public Customer OldCustomer { get; set; }
    }

    /// <summary>
    /// 购物车工具栏项改变事件
    /// </summary>
    public class ShoppingcartEditorBarItemEvent : BaseEvent<ShoppingcartEditorBarItemEventArgs>
    {
    }

    /// <summary>
    /// 购物车工具栏项改变事件参数
    /// </summary>
    public class ShoppingcartEditorBarItemEventArgs
    {
        /// <summary>
        /// The action is required when the args are built.
        /// </summary>
        public ShoppingcartEditorBarItemEventArgs(BarItemEventAction eventAction)
        {
            this.EventAction = eventAction;
        }
        /// <summary>
        /// 事件动作类型
        /// </summary>
        public BarItemEventAction EventAction { get; set; }
    }

    /// <summary>
    /// 购物车商品项添加事件参数
    /// </summary>
    public class ShoppingcartItemAddedEventArgs : ShoppingcartChangedEventArgs
    {
        /// <summary>
        /// 所添加的那一项
        /// </summary>
        public ShoppingcartItemAdded ShoppingcartItemAdded { get; set; }
    }

    /// <summary>
    /// 购物车商品项添加事件参数
    /// </summary>
    public class ShoppingcartItemsAddedEventArgs : ShoppingcartChangedEventArgs
    {
        /// <summary>
        /// 所添加的那一项
        /// </summary>
        public IEnumerable<ShoppingcartItemAdded> ChangedItems { get; set; }
    }

    /// <summary>
    /// One added line and the quantity added in this change, not its total quantity.
    /// </summary>
    public class ShoppingcartItemAdded
    {
        /// <summary>
        /// 发生改变的项
        /// </summary>
        public V_TicketItem ChangedItem { get; set; }
        /// <summary>
        /// 添加数量
        /// </summary>
        public decimal AddQuantity { get; set; }
    }

    /// <summary>
    /// 购物车商品项移除事件参数
    /// </summary>
    public class ShoppingcartItemRemovedEventArgs : ShoppingcartChangedEventArgs
    {
        /// <summary>
        /// Passes state to the base and sets it again here, then wraps the item and removed
        /// quantity, e.g. removing 2 of a 5-unit line gives RemoveQuantity 2.
        /// </summary>
        public ShoppingcartItemRemovedEventArgs(V_TicketItem item, decimal removeQuantity, object state)
            : base(state)
        {
            this.ShoppingcartItemRemoved = new ShoppingcartItemRemoved { SourceItem = item, RemoveQuantity = removeQuantity };
            this.State = state;
        }
        /// <summary>
        /// 所移除的项
        /// </summary>
        public ShoppingcartItemRemoved ShoppingcartItemRemoved { get; set; }

    }

    /// <summary>
    /// 多个购物车商品项移除事件参数
    /// </summary>
    public class ShoppingcartItemsRemovedEventArgs : ShoppingcartChangedEventArgs
    {
        /// <summary>
        /// 所移除项的集合
        /// </summary>
        public IEnumerable<ShoppingcartItemRemoved> ItemRemoveds { get; set; }
    }

    /// <summary>
    /// Line affected and how much of it was removed.
    /// </summary>
    public class ShoppingcartItemRemoved
    {
        /// <summary>
        /// 源项
        /// </summary>
        public V_TicketItem SourceItem { get; set; }
        /// <summary>
        /// 移除数量
        /// </summary>
        public decimal RemoveQuantity { get; set; }
    }

    /// <summary>
    /// 购物车商品项替换事件参数
    /// </summary>
    public class ShoppingcartItemsReplacedEventArgs : ShoppingcartChangedEventArgs
    {
        /// <summary>
        /// 旧集合
        /// </summary>
        public IEnumerable<V_TicketItem> oldItems { get; set; }
        /// <summary>
        /// 新集合
        /// </summary>
        public IEnumerable<V_TicketItem> newItems { get; set; }
    }

    /// <summary>
    /// 购物车已支付事件参数
    /// </summary>
    public class ShoppingcartPaidEventArgs : EventArgs
    {
        /// <summary>
        /// 已支付的购物车
        /// </summary>
        public V_Ticket Shoppingcart { get; set; }

        /// <summary>
        /// 结算后账单
        /// </summary>
        public Ticket Ticket { get; set; }
    }

    /// <summary>
    /// 购物车支付取消事件参数
    /// </summary>
    public class ShoppingcartPayCancelledEventArgs : EventArgs
    {
        /// <summary>
        /// 支付取消的购物车
        /// </summary>
        public V_Ticket Shoppingcart { get; set; }
    }

    /// <summary>
    /// 购物车下单事件参数
    /// </summary>
    public class ShoppingcartPlaceOrderEventArgs : EventArgs
    {
        /// <summary>
        /// 买方
        /// </summary>
        public Customer Customer { get; set; }

        /// <summary>
        /// 将要下单的购物车
        /// </summary>
        public V_Ticket Shoppingcart { get; set; }

        /// <summary>
        /// 提示消息
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 是是否中断购物前流程
        /// </summary>
        public bool IsBreak { get; set; }
    }
}
