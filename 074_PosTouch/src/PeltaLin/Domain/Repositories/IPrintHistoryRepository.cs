/*
 * Declares storage for print tasks: adding, updating and reading all tasks, and deleting history
 * based on a day count.
 */
using System.Collections.Generic;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;

namespace PeltaLin.Domain.Repositories
{
    public interface IPrintHistoryRepository
    {
        bool AddPrintTask(PrintTask printTask);
        bool UpdatePrintTask(PrintTask printTask);
        IEnumerable<PrintTask> GetTasks();
        /// <summary>
        /// 删除打印历史记录
        /// </summary>
        /// <param name="day"></param>
        /// <returns></returns>
        bool DeletePrintHistroy(int day);
    }
}
