/*
 * Declares one print call taking an action, ticket size, data object, template string and adapter
 * settings.
 */
using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// 简易打印服务接口
    /// </summary>
    public interface ISimplePrintService
    {
        void Print(PrintAction printAction, SimplePrintTicketSize printSize, PrintObject datas, String tpl, PrintAdapterSettings printAdapterSettings);
    }
}
