using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 销售单退单
    /// </summary>
    public class TicketRefundRequestModel : BaseApiModel
    {
        /// <summary>
        /// 销售单
        /// </summary>
        public List<TicketAddRequestModel.Ticket> tickets { get; set; }

        /// <summary>
        /// 支付方式
        /// </summary>
        public string paymentId { get; set; }
    }

    /// <summary>
    /// 退卡包订单校验
    /// </summary>
    public class VerifyPartialRefundRequestModel : BaseApiModel
    {
        /// <summary>
        /// 单据UID
        /// </summary>
        public long uid { get; set; }
    }

    /// <summary>
    /// 销售单部分退单校验
    /// </summary>
    public class VerifyRefundOrderRequestModel : BaseApiModel
    {
        /// <summary>
        /// 单据UID
        /// </summary>
        public long uid { get; set; }
    }
}
