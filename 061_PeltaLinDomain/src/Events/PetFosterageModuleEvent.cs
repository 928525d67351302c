/*
 * Declares the pet fosterage module event and the argument object that goes with it. The event has
 * one instance, created on the first read of Current and reused after that, so code that raises it
 * and code that listens to it reach the same object through Current. The arguments carry the
 * current customer, an optional window size and state, an action selector, appointment data and
 * payments, plus writable outcome values (IsSuccessful, LocalOrderNo) on the same object.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 宠物托管模块事件
    /// </summary>
    public class PetFosterageModuleEvent : BaseEvent<PetFosterageModuleArgs>
    {
        private static PetFosterageModuleEvent current;

        public static PetFosterageModuleEvent Current
        {
            get
            {
                // Only the first read creates the instance and stores it in the static field, so
                // every later read returns that same object.
                if (current == null)
                    current = new PetFosterageModuleEvent();
                return current;
            }
        }
    }

    /// <summary>
    /// 宠物托管模块事件参数类
    /// </summary>
    public class PetFosterageModuleArgs : BaseWindowOwner
    {
        /// <summary>
        /// 空构造
        /// </summary>
        public PetFosterageModuleArgs() { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="customer"></param>
        public PetFosterageModuleArgs(Customer customer)
        {
            // Only the customer is set here. Reference and nullable properties stay null,
            // AppointmentUid stays 0 and IsSuccessful stays false until they are assigned.
            this.CurrentCustomer = customer;
        }

        public Customer CurrentCustomer { get; set; }

        /// <summary>
        /// 窗体尺寸
        /// </summary>
        public System.Drawing.Size? WindowSize { get; set; }

        /// <summary>
        /// 窗体状态
        /// </summary>
        public WindowState? WindowState { get; set; }

        /// <summary>
        /// 所传操作 当前不传的情况  寄养看板 默认视图 视图切换后功能操作 用此字段
        /// </summary>
        public PetFosterageModuleAction Action { get; set; }

        public AppointmentModel AppointmentModel { get; set; }

        /// <summary>
        /// 寄养订单uid
        /// </summary>
        public long AppointmentUid { get; set; }

        public IEnumerable<AppointmentPayment> TicketPayments { get; set; }

        public bool IsSuccessful { get; set; }

        public string LocalOrderNo { get; set; }
    }
}
