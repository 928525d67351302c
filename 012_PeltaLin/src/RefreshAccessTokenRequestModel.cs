using Newtonsoft.Json;

namespace PeltaLin
{
    /// <summary>
    /// 刷新AccessToken
    /// </summary>
    class RefreshAccessTokenRequestModel : BaseApiModel
    {
        /// <summary>
        /// 收银员ID
        /// </summary>
        [JsonProperty("cashierUid")]
        public long CashierUId { get; set; }
    }
}
