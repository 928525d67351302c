/*
 * Requests the cancel-reason list for one logistics platform and logistics order uid.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 查询取消原因列表
    /// </summary>
    public class QueryCancelReasonsRequestModel : BaseApiModel
    {
        public QueryCancelReasonsRequestModel() { }

        public QueryCancelReasonsRequestModel(string platFormValue, long? orderUid)
        {
            // If the string does not parse as LogisticsPlatform, platForm keeps its default enum
            // value while logisticsOrderUid is still set.
            if (platFormValue.TryEnumPrase<LogisticsPlatform>(out var lsPlatFrom))
            {
                this.platForm = lsPlatFrom;
            }
            logisticsOrderUid = orderUid;
        }


        /// <summary>
        /// Serialized as the enum member name rather than its number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public LogisticsPlatform platForm { get; set; }

        /// <summary>
        /// 物流订单Id
        /// </summary>
        public long? logisticsOrderUid { get; set; }
    }
}
