/*
 * Extends the print task repository with history queries over PrintTask and PrintHistory records,
 * filtered by date range, state, action and page, plus deletion by day count and checks for failed
 * prints.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.Kds;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IPrintHistoryRepository : IPrintTaskRepository
    {
        IEnumerable<PrintTask> GetTasks();

        IEnumerable<PrintTask> GetTasks(DateTime beginDate, DateTime endDate);

        /// <summary>
        /// This is the paged form; count is an out parameter, so the implementation must assign it
        /// before returning.
        /// </summary>
        IEnumerable<PrintTask> GetTasks(DateTime beginDate, DateTime endDate, int state, int pageNum, int pageSize, out int count);

       
        PrintTask GetPrintTask(string id);

        /// <summary>
        /// Pairs each print task with a KdsHistory entry, and the page total comes back through
        /// recordCount.
        /// </summary>
        IEnumerable<KeyValuePair<PrintTask,KdsHistory>> GetTasks(int printState, int printAction, DateTime beginDate, DateTime endDate, int pageIndex, int pageSize, out int recordCount);
        bool DeletePrintHistroy(int day);

        bool IsExistFailedPrintHistory();

        /// <summary>
        /// This overload answers the same question as the one above and also returns a number
        /// through dataCount.
        /// </summary>
        bool IsExistFailedPrintHistory(out int dataCount);

        bool IgnoreAllFailedPrintHistory();

        /// <summary>
        /// The number of failed print tasks queued between the two times.
        /// </summary>
        int GetFailedTaskCount(DateTime beginDate, DateTime endDate);

        PrintHistory GetHistory(string id);

        /// <summary>
        /// state and both time bounds are nullable, so a caller can pass null for any of them.
        /// </summary>
        List<PrintHistory> QueryList(int? state, DateTime? startTime, DateTime? endTime, int pageNo, int pageSize);
    }
}
