using PeltaLin.Domain.Objects;
using System;
using System.Windows.Controls;
using System.Windows;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 请求促销组合编辑事件
    /// </summary>
    public class RequestPromotionMatchListEditorEvent : BaseEvent<RequestPromotionMatchListEditorEventArgs>
    {
    }

    /// <summary>
    /// 促销维护窗体数据来源
    /// </summary>
    public class RequestPromotionMatchListEditorEventArgs
    {
        /// <summary>
        /// 打开窗体的当前窗体Hwnd指针
        /// </summary>
        public IntPtr OwnerHwnd { get; set; }

        /// <summary>
        /// 购物车模块
        /// </summary>
        public IShoppingcart Shoppingcart { get; set; }

        /// <summary>
        /// 【组合商品】的服务器响应模型
        /// </summary>
        public ICheckoutResponseModel CheckoutResponse { get; set; }
    }
}
