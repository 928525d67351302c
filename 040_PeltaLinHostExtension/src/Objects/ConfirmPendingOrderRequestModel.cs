using Newtonsoft.Json;
using System.Collections.Generic;

namespace PeltaLin.HostExtension.Objects
{
    /// <summary>
    /// Several orders can be confirmed in one request.
    /// </summary>
    public partial class ConfirmPendingOrderRequestModel
    {
        public List<PendingOrder> Orders { get; set; }

        /// <summary>
        /// 支付后是否清台 true——清台 false——继续使用本桌台
        /// 确认支付时返回的桌台编号(tableStatusUid) 若此字段true 则返回的tableStatusUid 的状态修改为已结账待清台
        /// </summary>
        public bool IsClearTable { get; set; }
    }
}
