using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 请求刷新AccessToken
    /// </summary>
    public class RefreshAccessTokenRequestModel : BaseApiModel
    {
        /// <summary>
        /// 收银员UID
        /// </summary>
        [JsonProperty(PropertyName = "cashierUid")]
        public long CashierUId { get; set; }
    }
}
