namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 手工完成单记录
    /// </summary>
    public class ManualCompletionInformation
    {
        /// <summary>
        /// 交易流水号
        /// </summary>
        public string TransactionNo { get; set; }
    }
}
