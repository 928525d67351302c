/*
 * Declares the customer request event. Its arguments set up the customer screen: the customer or
 * card number to look up, the screen it was opened from, the operation mode and the validation
 * rule. They also hold the outcome: success, whether a customer was selected, and a selector
 * callback interface. Optional window state and size let the caller set how the window opens.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using System;

namespace PeltaLin.Domain.Events
{
    public class RequestCustomerEvent : BaseEvent<RequestCustomerArgs>
    {
    }

    public class RequestCustomerArgs : BaseWindowOwner
    {
        /// <summary>
        /// 客户信息
        /// </summary>
        public Customer Customer { get; set; }
        /// <summary>
        /// 会员卡号
        /// </summary>
        public string CustomerNumber { get; set; }
        /// <summary>
        /// 来源界面
        /// </summary>
        public int FromType { get; set; }
        /// <summary>
        /// 界面模式:正常模式,充值模式,选择模式
        /// </summary>
        public CustomerOperationType SelectorStyle { get; set; }
        /// <summary>
        /// 目标客户合法性检测方式
        /// </summary>
        public CustomerValidateType CustomerValidateType { get; set; }
        /// <summary>
        /// 执行结果
        /// </summary>
        public bool IsSuccess { get; set; }
        /// <summary>
        /// 客户选择模式时，选择事件接口
        /// </summary>
        public ICustomerSelectorActionHander CustomerSelectorActionHander { get; set; }
        /// <summary>
        /// 客户产品押金项
        /// </summary>
        public CustomerProductDepositItem CustomerProductDepositItem { get; set; }

        /// <summary>
        /// Takes a string argument; the args only store the delegate, and nothing in this type
        /// calls it.
        /// </summary>
        public Action<string> GotoAddCustomer { get; set; }

        #region 当收银台机器开启PAT分辨率下拉选项，并选择了展开模式为"☆慢速模式-仅适配PAT"后，打开会员管理界面需要强制界面全屏（具体看标题）

        /// <summary>
        /// Nullable, so leaving it unset can be told apart from asking for a specific state such as
        /// maximized.
        /// </summary>
        public System.Windows.WindowState? OpenWindowState { get; set; }
        
        public System.Windows.Size? OpenWindowSize { get; set; }


        #endregion

        /// <summary>
        /// 是否已选择客户（过滤只是在模式为 CustomerOperationType.Select下的客户选择才为True,增加这个变量方便区分处理读卡功能
        /// </summary>
        public bool IsSelectedCustomer { get; set; }
    }
}
