using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// T_UserLabelPrinter 仓储
    /// </summary>
    public interface IUserLabelPrinterRepository
    {
        /// <summary>
        /// 查询该用户的所有标签打印机
        /// </summary>
        /// <param name="isAvailable"></param>
        /// <param name="printModeEnum"></param>
        /// <returns></returns>
        List<UserLabelPrinter> GetAllUserLabelPrinters(bool isAvailable = false, PrintModeEnum? printModeEnum = null);

        /// <summary>
        /// 更新PrinterAddress by printerUid
        /// </summary>
        /// <param name="printerUid"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        bool UpdateUserLabelPrinter(long printerUid, string address);


        /// <summary>
        ///  获取标签打印机的IP地址 By printerUids
        /// </summary>
        /// <param name="printerUids">字符串，多个UID，逗号分隔</param>
        /// <param name="printModeEnum"></param>
        /// <returns></returns>
        List<string> GetLabelPrinterIPsByPrinterUids(string printerUids, PrintModeEnum printModeEnum);
        /// <summary>
        /// 替换标签打印机
        /// </summary>
        /// <param name="userLabelPrinter"></param>
        /// <returns></returns>
        bool ReplaceUserLabelPrinter(UserLabelPrinter userLabelPrinter);
    }
}
