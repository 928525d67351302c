namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.Kds
{
    /// <summary>
    /// Kds执行历史
    /// </summary>
    public interface IKdsHistoryRepository
    {
        /// <summary>
        /// 保存历史
        /// </summary>
        /// <param name="history"></param>
        /// <returns></returns>
        bool SaveHistory(KdsHistory history);

        /// <summary>
        /// 更新历史状态
        /// </summary>
        /// <param name="history">仅(int)ExecuteStatus, Status, PrinterAddress, LocalHostAddress,PrintAdapterType,Message, ExecTime 有效</param>
        /// <returns></returns>
        bool UpdateHistoryStatus(KdsHistory history);
    }
}
