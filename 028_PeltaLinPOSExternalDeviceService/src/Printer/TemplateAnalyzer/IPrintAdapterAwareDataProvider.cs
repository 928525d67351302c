/*
 * Declares a single setter through which a data provider receives the IPrintAdapter it will work
 * with.
 */
using PeltaLin.Infrastructure;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// 持有当前执行的打印 Adapter 引用的数据来源接口。
    /// </summary>
    public interface IPrintAdapterAwareDataProvider
    {
        void SetCurrentPrintAdapter(IPrintAdapter printAdapter);
    }
}
