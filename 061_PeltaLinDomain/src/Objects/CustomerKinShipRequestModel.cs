/*
 * Wraps one CustomerKinShip in kinshipInfo as the request body for editing a relative.
 */
namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 客户亲属信息请求模型（POST /customerKinship/editCustomerKinship）参数
    /// </summary>
    public class CustomerKinShipRequestModel : BaseApiModel
    {
        public CustomerKinShip kinshipInfo { get; set; }
    }
}
