/*
 * Request naming the kinship record to delete by its kinshipUid alone.
 */
namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 删除亲属信息请求模型（POST /customerKinship/delCustomerKinship）参数
    /// </summary>
    public class DelCustomerKinShipRequestModel : BaseApiModel
    {
        public long kinshipUid { get; set; }
    }
}
