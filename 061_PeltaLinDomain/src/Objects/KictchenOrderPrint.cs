using Newtonsoft.Json;
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Kitchen print entry; the JsonProperty names keep the lowercase wire names while the C#
    /// properties are PascalCase.
    /// </summary>
    [Serializable]
    ///厨打订单
    public class KictchenOrderPrint
    {
        /// <summary>
        /// 服务器端UID
        /// </summary>
        [JsonProperty("uid")]
        public long? Uid { get; set; }

        /// <summary>
        /// 号码牌
        /// </summary>
        [JsonProperty("markNo")]
        public long? MarkNo { get; set; }

        /// <summary>
        /// 厨打单服务器端的AutoKey
        /// </summary>
        [JsonProperty("itemUid")]
        public long? ItemUid { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        [JsonProperty("quantity")]
        public decimal? Quantity { get; set; }
    }

}
