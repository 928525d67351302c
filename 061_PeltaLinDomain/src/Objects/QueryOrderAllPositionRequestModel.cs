/*
 * Request body that carries one logistics order uid, which the constructor sets from its argument.
 */
namespace PeltaLin.Domain.Objects
{
    public class QueryOrderAllPositionRequestModel : BaseApiModel
    {
        public QueryOrderAllPositionRequestModel(long LogisticsOrderUid)
        {
            this.logisticsOrderUid = LogisticsOrderUid;
        }

        public long logisticsOrderUid { get; set; }
    }
}
