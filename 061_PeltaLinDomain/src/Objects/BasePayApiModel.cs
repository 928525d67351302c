/*
 * Abstract API model base that adds a payment configuration, left out of JSON serialization.
 */
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    public abstract class BasePayApiModel : BaseApiModel
    {
        /// <summary>
        /// 支付配置
        /// </summary>
        [JsonIgnore]
        public PaymentConfig PaymentConfig { get; set; }
    }
}
