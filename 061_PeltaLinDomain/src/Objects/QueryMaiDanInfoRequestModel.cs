namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 查询买单券的请求
    /// </summary>
    public class QueryMaiDanInfoRequestModel : BaseApiModel
    {
        /// <summary>
        /// 券码
        /// </summary>
        public string code { get; set; }
    }
}
