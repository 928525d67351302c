namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 抹零金额排除金额提供者
    /// </summary>
    public interface IWipeZeroExcludeAmountProvider
    {
        /// <summary>
        /// 获取抹零后的金额（需要减去该金额）
        /// </summary>
        /// <returns>抹零后的金额</returns>
        decimal GetWipeZeroExcludeAmount();
    }
}
