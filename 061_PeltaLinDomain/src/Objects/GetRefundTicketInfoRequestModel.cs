
/*
 * Request carrying the Uid of the ticket whose refundable quantities are queried.
 */
namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 获取退货订单可退数量请求模型
    /// </summary>
    public class GetRefundTicketInfoRequestModel : BaseApiModel
    {
        public long uid { get; set; }
    }
}
