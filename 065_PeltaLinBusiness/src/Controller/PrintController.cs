/*
 * Serves the print HTTP endpoints. It lists enum options and locally available printer ports,
 * stores and removes named printer settings, and queues print or cash-drawer jobs. Each print
 * request is checked against the stored setting's ticket type before a PrintModelTaskCreator is
 * built and handed to a newly created IPrintService. History queries pass straight to the print
 * history repository. Invalid input is reported with DataErrorException, which BaseController
 * turns into an error message for the client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Business.Models;
using PeltaLin.Comm;
using PeltaLin.Comm.Http;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceService.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;

namespace PeltaLin.Business.Controller
{
    [HttpProvider("print")]
    public class PrintController : BaseController
    {
        /// <summary>
        /// Builds text/value pairs for any enum T, keeping only the members for which
        /// SysUtils.TryGetEnumValue returns a string. The result can therefore be shorter than the
        /// enum, and it is empty if no member qualifies.
        /// </summary>
        private TextValue[] GetTextValues<T>() where T : struct, IConvertible
        {
            Array values = Enum.GetValues(typeof(T));
            List<TextValue> list = new List<TextValue>(values.Length);
            for (int i = 0; i < values.Length; i++)
            {
                object value = values.GetValue(i);
                object text = SysUtils.TryGetEnumValue(value);
                if (text is string)
                {
                    TextValue tv = new TextValue();
                    tv.text = (string)text;
                    // The value keeps the boxed enum member itself, not its text.
                    tv.value = value;
                    list.Add(tv);
                }
            }
            return list.ToArray();
        }

        [HttpMethod]
        public TextValue[] GetTicketTypes()
        {
            return GetTextValues<WebTicketType>();
        }

        [HttpMethod]
        public TextValue[] GetPrinterTypes()
        {
            return GetTextValues<WebPrinterType>();
        }

        [HttpMethod(ParamType=HttpParamType.Default)]
        public object[] GetPrinterOptions(int printerType)
        {
            // Only 0 through 5 pass this check. A value that passes but matches none of the four
            // cases below yields an empty array.
            if (printerType < 0 || printerType > 5)
            {
                DataErrorException.Throw("打印机类型“{0}”不合法", printerType);
            }
            WebPrinterType type = (WebPrinterType)printerType;
            List<object> list = new List<object>();
            switch (type)
            {
                case WebPrinterType.Serial:
                    // A single baud rate is read once and applied to every serial port found. Each
                    // port id serves as both the display name and the port name.
                    int baudRate = SerialPrinterHelper.GetDeviceBaudRate();
                    string[] ids = SerialPrinterHelper.GetDeviceIds();
                    foreach (string u in ids)
                    {
                        SerialSettingContent setting = new SerialSettingContent();
                        setting.name = u;
                        setting.portName = u;
                        setting.baudRate = baudRate;
                        list.Add(setting);
                    }
                    break;
                case WebPrinterType.Parallel:
                    // Each usable parallel port name is used as both the name and the portName.
                    foreach (string p in ParallelPrinterHelper.GetUsableDeviceList())
                    {
                        ParallelSettingContent setting = new ParallelSettingContent();
                        setting.name = p;
                        setting.portName = p;
                        list.Add(setting);
                    }
                    break;
                case WebPrinterType.Usb:
                    List<UsbPrintDevice> usbList;
                    var b = ObjectsContainer.GetObject<IUSBPrintServices>().GetUsbPrintList(out usbList);
                    // Entries are added only when the output list is non-null, so a null list
                    // gives an empty result.
                    if (usbList != null)
                    {
                        foreach (UsbPrintDevice u in usbList)
                        {
                            UsbSettingContent setting = new UsbSettingContent();
                            setting.name = u.DeviceName;
                            setting.key = u.DeviceId;
                            setting.path = u.FullPath;
                            list.Add(setting);
                        }
                    }
                    break;
                case WebPrinterType.Drive:
                    // Inside the service process, installed printers whose name contains "PDF" in
                    // any letter case are skipped; for example, "My pdf Writer" would be left out.
                    bool b2 = ServiceHelper.IsInServiceProcess;
                    foreach (string w in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
                    {
                        if (b2 && w.IndexOf("PDF", 0, StringComparison.OrdinalIgnoreCase) >= 0)
                            continue;
                        DriveSettingContent setting = new DriveSettingContent();
                        setting.name = w;
                        setting.printerName = w;
                        list.Add(setting);
                    }
                    break;
            }
            return list.ToArray();
        }

        [HttpMethod(Method=HttpMethodType.Post)]
        public void SavePrinterSetting(WebPrinterSetting setting)
        {
            // The name identifies the setting in SaveByName, DeleteByName and GetPrinterByName, so
            // a null or empty name is rejected before anything is stored.
            if (string.IsNullOrEmpty(setting.name))
            {
                DataErrorException.Throw("打印机配置的名称，不能为空！");
            }

            // Free-ticket and label settings are accepted only with the Drive printer type. Ticket
            // settings may use any printer type.
            if (setting.ticketType == WebTicketType.FreeTicket || setting.ticketType == WebTicketType.Label)
            {
                if (setting.printerType != WebPrinterType.Drive)
                {
                    DataErrorException.Throw("门票或标签打印机，目前只支持驱动打印！");
                }
            }
            ObjectsContainer.GetObject<IPrinterSettingRepository>().SaveByName(setting);
        }

        [HttpMethod(Method=HttpMethodType.Post)]
        public void DeletePrinterSetting([HttpParam(Name="name", ParamType=HttpParamType.BodyForm)] string name)
        {
            // The name arrives as a form field in the request body; null or empty stops the
            // request before the repository is called.
            if (string.IsNullOrEmpty(name))
            {
                DataErrorException.Throw("打印机配置的名称，不能为空！");
            }
            ObjectsContainer.GetObject<IPrinterSettingRepository>().DeleteByName(name);
        }

        [HttpMethod(ParamType=HttpParamType.Default)]
        public WebPrinterSetting GetPrinterSettingByName(string name)
        {
            // Whatever the repository returns for the name, including for an unknown one, is
            // passed straight to the client.
            return ObjectsContainer.GetObject<IPrinterSettingRepository>().GetPrinterByName(name);
        }

        [HttpMethod]
        public WebPrinterSetting[] QueryAllPrinterSettings()
        {
            return ObjectsContainer.GetObject<IPrinterSettingRepository>().QueryList().ToArray();
        }

        [HttpMethod(Method=HttpMethodType.Post)]
        public void DoPrint(PrintRequestModel model)
        {
            string printerName = model.printerName;
            string template = model.template;
            PrintModel printModel = model.taskModel;
            // Checks run in a fixed order: printer name, template, stored setting, then whether
            // the print action matches the ticket type. The first failure ends the request.
            if (string.IsNullOrEmpty(printerName))
            {
                DataErrorException.Throw("打印机名称不能为空");
            }
            if (string.IsNullOrEmpty(template))
            {
                DataErrorException.Throw("打印机模型不能为空");
            }
            WebPrinterSetting setting = ObjectsContainer.GetObject<IPrinterSettingRepository>().GetPrinterByName(printerName);
            if (setting == null)
            {
                DataErrorException.Throw("打印机“{0}”不存在！", printerName);
            }

            // A Label action needs a FreeTicket or Label printer and a label spec. Every other
            // action needs a Ticket printer, so, for example, a Ticket action sent to a Label
            // printer is rejected.
            if (model.printAction == PrintAction.Label)
            {
                if (setting.ticketType != WebTicketType.FreeTicket && setting.ticketType != WebTicketType.Label)
                {
                    DataErrorException.Throw("打印机“{0}”是小票打印机，不能打印门票或标签！", printerName);
                }

                if (model.labelSpec == null)
                {
                    DataErrorException.Throw("门票或标签打印，必须指定标签规格！");
                }
            }
            else
            {
                if (setting.ticketType != WebTicketType.Ticket)
                {
                    DataErrorException.Throw("打印机“{0}”是门票打印机，不能打印小票！", printerName);
                }
            }
            // Nothing is returned to the caller; the request ends once the creator has been passed
            // to AddPrintTask.
            IPrintService service = PrintServiceFactory.Create();
            // The template data reader receives the stored setting, the request's label spec and
            // the template text. The two trailing false flags are what differ from OpenCashBox,
            // which passes true for both.
            PrintModelTaskCreator creator = new PrintModelTaskCreator(
                model.printAction, model.printCounter, setting, model.taskModel,
                new PrintModelTemplateDataReader(setting, model.labelSpec, model.template), false, false);
            service.AddPrintTask(creator);

        }
        [HttpMethod(Method = HttpMethodType.Post, ParamType = HttpParamType.BodyForm)]
        public void OpenCashBox(string printerName)
        {
            // Only the name and the setting's existence are checked here; the ticket type is not,
            // so any stored printer is accepted.
            if (string.IsNullOrEmpty(printerName))
            {
                DataErrorException.Throw("打印机名称不能为空");
            }            
            WebPrinterSetting setting = ObjectsContainer.GetObject<IPrinterSettingRepository>().GetPrinterByName(printerName);
            if (setting == null)
            {
                DataErrorException.Throw("打印机“{0}”不存在！", printerName);
            }

            IPrintService service = PrintServiceFactory.Create();
            // Builds a single-copy Ticket job with an empty PrintModel, no label spec and an empty
            // template; the two true flags set it apart from a DoPrint job.
            PrintModelTaskCreator creator = new PrintModelTaskCreator(
                PrintAction.Ticket , 1, setting, new PrintModel(),
                new PrintModelTemplateDataReader(setting, null, string.Empty), true, true);
            service.AddPrintTask(creator);
        }

        [HttpMethod(Method=HttpMethodType.Post, ParamType=HttpParamType.BodyForm)]
        public Domain.Repositories.PrintHistory[] QueryHistoryList(int? state, DateTime? startTime, DateTime? endTime, int pageNo, int pageSize)
        {
            // State and times are nullable, so the client may omit them. The paging values are
            // passed through unchanged.
            return ObjectsContainer.GetObject<IPrintHistoryRepository>().QueryList(state, startTime, endTime, pageNo, pageSize).ToArray();
        }

        [HttpMethod(ParamType=HttpParamType.Default)]
        public Domain.Repositories.PrintHistory GetHistory(string id)
        {
            // Returns whatever the history repository holds for the id, without any check here.
            return ObjectsContainer.GetObject<IPrintHistoryRepository>().GetHistory(id);
        }
    }
}
