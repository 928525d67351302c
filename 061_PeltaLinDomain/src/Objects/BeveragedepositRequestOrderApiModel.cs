
/*
 * Request bodies for the beverage deposit request order API, each deriving from BaseApiModel: one
 * wraps a whole order DTO, one pages and filters a search, and one names an order to delete with a
 * reason. JsonProperty maps the search fields to the wire keys currentPage, conditionStr,
 * startDateTime and endDateTime.
 */
using System;
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    public class BeverageDepositRequestOrderRequestModel : BaseApiModel
    {
        public BeverageDepositRequestOrderDto dto { get; set; }
    }

    public class QueryBeverageDepositRequestOrdersRequestModel: BaseApiModel
    {
        [JsonProperty(PropertyName = "currentPage")]
        public int pageNum { get; set; }
        public int pageSize { get; set; }
        [JsonProperty(PropertyName ="conditionStr")]
        public string keyword { get; set; }
        [JsonProperty(PropertyName ="startDateTime")]
        public DateTime startTime { get; set; }
        [JsonProperty(PropertyName ="endDateTime")]
        public DateTime endTime { get; set; }
        public int timeType { get; set; } = 1;//1普通日期，2营业日期
        public int? status { get; set; }

    }

    public class DeleteBeverageDepositRequestOrderRequestModel:BaseApiModel
    {
        public long requestOrderUid { get; set; }
        public string remark { get; set; }
        public string delReason { get; set; }
    }


}
