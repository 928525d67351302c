using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using System.Collections.Generic;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 编辑订单备注和附赠商品
    /// </summary>
    public class RequestRemarkEditorEventArgs : BaseWindowOwner
    {
        /// <summary>
        /// 所有的附赠商品
        /// </summary>
        public IEnumerable<Product> AdditionalProducts { get; set; }

        /// <summary>
        /// 当前选择的附赠商品
        /// </summary>
        public IEnumerable<Product> SelectedAdditionalProducts { get; set; }


        /// <summary>
        /// 订单备注
        /// </summary>
        public string OrderRemark { get; set; }

        /// <summary>
        /// 附属商品备注
        /// </summary>
        public string AdditionalProductOrderRemark { get; set; }

        /// <summary>
        /// 编辑备注的类型
        /// </summary>
        public RequestRemarkEditorType RemarkEditorType { get; set; } = RequestRemarkEditorType.Default;
    }

    /// <summary>
    /// 编辑订单备注和附赠商品
    /// </summary>
    public class RequestRemarkEditorEvent : BaseEvent<RequestRemarkEditorEventArgs>
    {
        /// <summary>
        /// 全局事件实例
        /// </summary>
        public static readonly RequestRemarkEditorEvent Current = new RequestRemarkEditorEvent();
    }
}
