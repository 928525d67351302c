using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 绑定蚂蚁支付触屏机 网络请求对象参数
    /// </summary>
    public class BindingAlipayTouchDeviceRequest : BaseApiModel
    {
        /// <summary>
        /// 蚂蚁支付触屏机序列号
        /// </summary>
        public String alipayTouchDeviceSn { get; set; }

        /// <summary>
        /// 蚂蚁支付触屏机绑定到的商户的AppId 默认无需传递
        /// </summary>
        public String appId { get; set; }
    }
}
