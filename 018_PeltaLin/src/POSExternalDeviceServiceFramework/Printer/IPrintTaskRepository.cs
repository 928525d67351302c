using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// 打印任务仓储
    /// </summary>
    public interface IPrintTaskRepository
    {
        /// <summary>
        /// 新增打印任务
        /// </summary>
        bool AddPrintTask(PrintTask printTask);

        /// <summary>
        /// 更新打印任务(每间隔若干秒作持久化)
        /// </summary>
        bool UpdatePrintTask(PrintTask printTask);

        /// <summary>
        /// 上报异常
        /// </summary>
        void ReportTaskError();

        /// <summary>
        /// 上报任务完成时间
        /// </summary>
        void ReportTaskExecuteTime(int milliseconds);
    }
}
