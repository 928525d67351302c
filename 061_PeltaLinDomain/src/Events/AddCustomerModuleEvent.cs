/*
 * Defines an add-customer-module event, reached through one shared instance, and its argument
 * type. The arguments carry the customer number, the current customer, an extension type and its
 * content, a back flag and an optional entrance. Because the argument type derives from
 * BaseWindowOwner, it also carries whatever that base class holds.
 */
namespace PeltaLin.Domain.Events
{
    using PeltaLin.Domain.Objects;
    using PeltaLin.UIKit.Controls;
    using System;

    public class AddCustomerModuleEvent : BaseEvent<AddCustomerModuleArgs>
    {
       private static AddCustomerModuleEvent current;

        /// <summary>
        /// The instance is created the first time this getter is read and stored in the static
        /// field. Every later read returns that same object, so all code that goes through Current
        /// shares one event instance.
        /// </summary>
        public static AddCustomerModuleEvent Current
        {
            get
            {
                if (current == null)
                    current = new AddCustomerModuleEvent();

                return current;
            }
        }
    }

    public class AddCustomerModuleArgs : BaseWindowOwner 
    {
        /// <summary>
        /// Only CustomerNumber is set here. CurrentCustomer, AddType, customerKinShip, IsBack and
        /// Entrance keep their defaults (null, the enum default, null, false, null) until the
        /// caller assigns them.
        /// </summary>
        public AddCustomerModuleArgs(string customerNumber)
        {
            this.CustomerNumber = customerNumber;
        }

        /// <summary>
        /// 会员卡号
        /// </summary>
        public string CustomerNumber { get; set; }

        /// <summary>
        /// 当前会员
        /// </summary>
        public Customer CurrentCustomer { get; set; }

        /// <summary>
        /// 扩展类型
        /// </summary>
        public AddCustomerType AddType { get; set; }

        /// <summary>
        /// 扩展内容
        /// </summary>
        public CustomerKinShip customerKinShip { get; set; }

        /// <summary>
        /// 是否返回上一个页面（如果有会员新增页面，从新增页面跳出来，则为真）
        /// </summary>
        public bool IsBack { get; set; }

        /// <summary>
        /// 入口，如果为空则表示入口不确切，需要新增的界面自行判断，如果不为空，则按入口执行
        /// </summary>
        public Int32? Entrance { get; set; }
    }
}
