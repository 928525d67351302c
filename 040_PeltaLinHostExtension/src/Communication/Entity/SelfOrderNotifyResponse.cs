using System.Collections.Generic;

namespace PeltaLin.HostExtension.Communication.Entity
{
    /// <summary>
    /// 自助点菜订单通知响应
    /// </summary>
    public class SelfOrderNotifyResponse : NewNotifyResponse
    {
        /// <summary>
        /// 订单号
        /// </summary>
        public List<string> OrderNos { get; set; }
    }
}
