using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

namespace PosTouch.P
{
    /// <summary>
    /// 厨房点菜单打印任务
    /// </summary>
    public class HostKitchenPrintTask
    {
        /// <summary>
        /// 打印机ID
        /// </summary>
        public long PrinterUId { get; set; }

        /// <summary>
        /// 打印操作方式
        /// </summary>
        public PrintAction Action { get; set; }

        /// <summary>
        /// 打印实体:PrintTaskModel/List<PrintTaskModel>，使用动态类型：覆盖打印/过单打印 PrintTaskModelCollection
        /// </summary>
        public object TaskModel { get; set; }

        /// <summary>
        /// 本地打印数据提供者
        /// </summary>
        public ITextTemplatePrintDataProvider DataProvider { get; set; }

        /// <summary>
        /// 备注说明
        /// </summary>
        public string Description {get;set;}
    }
}
