/*
 * Carries a self-service order number and the new status for a status update request.
 */
namespace PeltaLin.Domain.Objects
{
    public class UpdateSelfServiceOrderStatusRequestModel: BaseApiModel
    {
        /// <summary>
        /// 自助点餐编号
        /// </summary>
        public string orderNo { get; set; }

        /// <summary>
        /// 订单状态 
        /// </summary>
        public int status { get; set; }
    }
}
