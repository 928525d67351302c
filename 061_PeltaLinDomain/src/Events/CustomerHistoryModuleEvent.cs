/*
 * Declares the customer history event, created lazily and shared through Current, and its
 * argument. The argument names the customer and whether recharge records are shown, plus an
 * optional window size, window state and selector style.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using System.Windows;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 顾客历史消费列表
    /// </summary>
    public class CustomerHistoryModuleEvent : BaseEvent<CustomerHistoryModuleArgs>
    {
        private static CustomerHistoryModuleEvent current;

        public static CustomerHistoryModuleEvent Current
        {
            get
            {
                if (current == null)
                    current = new CustomerHistoryModuleEvent();
                return current;
            }
        }
    }

    /// <summary>
    /// 顾客历史消费列表事件
    /// </summary>
    public class CustomerHistoryModuleArgs : BaseWindowOwner
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="customer">顾客实体</param>
        /// <param name="isRecharge">是否显示充值记录</param>
        public CustomerHistoryModuleArgs(Customer customer, bool isRecharge=false)
        {
            this.CurrentCustomer = customer;
            // isRecharge defaults to false, so a caller must pass true to show recharge records.
            IsRecharge = isRecharge;
        }

        /// <summary>
        /// 是否显示充值记录
        /// </summary>
        public bool IsRecharge { set; get; }

        public Customer CurrentCustomer { set; get; }
        /// <summary>
        /// This Size is System.Windows.Size, from the using directive, unlike the
        /// System.Drawing.Size used by the appointment arguments.
        /// </summary>
        public Size? WindowSize { set; get; }
        public WindowState? WindowState { set; get; }
        public int? SelectorStyle { get; set; }
    }
}
