/*
 * Refund result wrapper: ApiResult extended with the local and external refund numbers.
 */
namespace PeltaLin.Domain.Objects
{
    public class RefundResponseResultModel : ApiResult
    {
        /// <summary>
        /// 退款业务流水号
        /// </summary>
        public RefundResponseModel result { get; set; }
    }

    public class RefundResponseModel
    {
        public string localRefundNo { get; set; }

        public string externalRefundNo { get; set; }
    }
}
