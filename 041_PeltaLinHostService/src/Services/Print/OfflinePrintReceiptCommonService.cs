/*
 * Generic print requests are validated item by item while the host is offline, then queued on the
 * local print service. KDS notice items are sent at once to KDS devices of type 1 and never
 * queued. Each other item has its template resolved, through TemplateMap when needed, and kitchen
 * tickets get a printer. The item is then wrapped in a CommonPrintDataReaderEx. Tasks are queued
 * only after every item has passed validation, so a validation failure queues nothing, although
 * notices sent earlier in the loop have already gone out.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.HostExtension;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PosTouch.Printer.PrintDataReader;

namespace PeltaLin.HostService.Services.Print
{
    /// <summary>
    /// 主机离线状态 通用打印
    /// </summary>
    public class OfflinePrintReceiptCommonService : PrintReceiptCommonService
    {
        public override ActionResponse BuildAndSend(PrintReceiptCommonRequestModel model)
        {
            // A null model or an empty PrintItems list fails before any cache refresh or device
            // lookup.
            if (model == null)
            {
                return ActionResponse.Fail("通用打印数据不能为空");
            }

            if (model.PrintItems == null || model.PrintItems.Count == 0)
            {
                return ActionResponse.Fail("通用打印数据项不能为空");
            }

            // The system-setting cache and the product-printer cache are refreshed first, so the
            // printer and setting reads below see current values.
            ClearPrintSettingCache();
            var userPrinterRepository = ObjectsContainer.GetObject<IUserPrinterRepository>(false);
            var readers = new List<CommonPrintDataReader>();
            foreach (var item in model.PrintItems)
            {
                if (item.KDSNoticeModel != null)
                {
                    // A KDS item needs a positive PrinterUId and an existing printer with a
                    // non-empty Address. Otherwise the whole request fails, even if earlier items
                    // were fine.
                    if (item.PrinterUId <= 0L)
                    {
                        return ActionResponse.Fail("指定的KDS设备ID不存在");
                    }

                    var userPrinter = userPrinterRepository.GetUserPrinterByUid(item.PrinterUId);
                    if (userPrinter == null || string.IsNullOrEmpty(userPrinter.Address))
                    {
                        return ActionResponse.Fail("指定的KDS设备不存在或未启用");
                    }

                    // A printer whose DeviceType is not 1 is skipped silently: the item is neither
                    // noticed nor printed.
                    if (userPrinter.DeviceType != 1)
                    {
                        continue;
                    }

                    var kdsModel = item.KDSNoticeModel;
                    var kdsService = new KDSCommonService();
                    kdsService.DoNotice(userPrinter, kdsModel.KitchenOrder, kdsModel.Data);
                    continue;
                }

                var template = item.Template;
                // An inline Template takes precedence, and TemplateRefId is used only when
                // Template is empty. A found map entry is written back to item.Template because
                // the reader constructor reads the template from the item.
                if (string.IsNullOrEmpty(template) && !string.IsNullOrEmpty(item.TemplateRefId) && model.TemplateMap != null &&
                    model.TemplateMap.TryGetValue(item.TemplateRefId, out template))
                {
                    item.Template = template;
                }

                if (string.IsNullOrEmpty(template))
                {
                    return ActionResponse.Fail("通用打印数据项的模板不能为空");
                }

                if (item.TaskModel == null)
                {
                    return ActionResponse.Fail("通用打印数据项的打印模型不能为空");
                }

                UserPrinter kitchenPrinter = null;
                // A kitchen ticket with a positive PrinterUId must resolve to a stored printer. A
                // kitchen ticket without one uses the total printer built from settings. Other
                // actions pass a null kitchen printer.
                if (item.Action == PrintAction.KitchenTicket)
                {
                    if (item.PrinterUId > 0L)
                    {
                        kitchenPrinter = userPrinterRepository.GetUserPrinterByUid(item.PrinterUId);
                        if (kitchenPrinter == null)
                        {
                            return ActionResponse.Fail("指定的厨打打印机不存在或未启用");
                        }
                    }
                    else
                    {
                        kitchenPrinter = BuildTotalPrinter();
                    }
                }

                var reader = new CommonPrintDataReaderEx(item, kitchenPrinter);
                readers.Add(reader);
            }

            try
            {
                var printService = PrintServiceFactory.Create();
                // Every reader added above is a CommonPrintDataReaderEx, so the cast in this
                // foreach matches each element.
                foreach (CommonPrintDataReaderEx reader in readers)
                {
                    var requestItem = reader.RequestItem;
                    // A PrintCount of 0 or below is raised to 1, so for example 0 prints once. A
                    // non-positive task id stops the loop, and tasks already added for earlier
                    // readers remain queued.
                    var taskId = printService.AddPrintTask(requestItem.Action, requestItem.TaskModel, Math.Max(requestItem.PrintCount, 1), reader);
                    if (taskId <= 0)
                    {
                        return ActionResponse.Fail("未找到可用的本地打印配置");
                    }
                }

                return ActionResponse.Success(3503, "");
            }
            catch (Exception ex)
            {
                // Exceptions from the factory or from queueing are logged with the serialized
                // request, and their message is returned in the failure response.
                LoggerFactory.GetLogger().Error(string.Format("【主分机】通用打印失败,请求:{0}", PeltaLin.HostExtension.Common.JsonHelper.ToJson(model)), ex);
                return ActionResponse.Fail("通用打印失败：" + ex.Message);
            }
        }

        /// <summary>
        /// The total printer is built from system settings rather than read from the printer
        /// repository. An unset IP gives an empty Address, and the cloud-print setting is converted
        /// with ToObject.
        /// </summary>
        private UserPrinter BuildTotalPrinter()
        {
            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            return new UserPrinter()
            {
                Name = "总控打印机",
                Address = systemSettingRepository.GetValue(SystemSettingKey.KitchenTotalPrinterIP, ""),
                CloudPrint = systemSettingRepository.GetValue(SystemSettingKey.KitchenTotalCloudPrinter, "").ToObject<CloudPrint>(),
                DrivePrintName = systemSettingRepository.GetValue(SystemSettingKey.DrivePrintName, ""),
                PrintMode = this.GetPrintMode(systemSettingRepository.GetValue(SystemSettingKey.KitchenTotalPrinterMode, "0")),
                PrintType = 0,
                IsKitchenTotalPrinter = true
            };
        }

        /// <summary>
        /// Non-numeric text yields the enum's default value. Any integer is cast without a range
        /// check, so "7" becomes (PrintModeEnum)7 even if no member has that value.
        /// </summary>
        private PrintModeEnum GetPrintMode(string printMode)
        {
            int drivePrintMode;
            if (!int.TryParse(printMode, out drivePrintMode))
            {
                return default(PrintModeEnum);
            }

            return (PrintModeEnum)drivePrintMode;
        }

        private void ClearPrintSettingCache()
        {
            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            systemSettingRepository.RefreshCache("");
            PosTouch.ProductPrinterManager.ClearProductPrinterCache();
        }

        /// <summary>
        /// The reader keeps its request item so the queueing loop can read Action, TaskModel and
        /// PrintCount from the same object that prints.
        /// </summary>
        private class CommonPrintDataReaderEx : CommonPrintDataReader
        {
            private readonly PrintReceiptCommonRequestItem requestItem;

            public CommonPrintDataReaderEx(PrintReceiptCommonRequestItem requestItem, UserPrinter kitchenPrinter) : base(requestItem.Action, requestItem.Template, kitchenPrinter)
            {
                this.requestItem = requestItem;
                base.Description = requestItem.Description;

                // A custom page size and margins apply only when both width and height are
                // positive. The margins are stored twice: as a Padding, and with millimetres
                // recorded as the unit.
                if (requestItem.PageSetting != null && requestItem.PageSetting.PageWidth > 0 && requestItem.PageSetting.PageHeight > 0)
                {
                    base.PageSize = new Size(requestItem.PageSetting.PageWidth, requestItem.PageSetting.PageHeight);
                    base.Margin = new System.Windows.Forms.Padding(requestItem.PageSetting.MarginLeft, requestItem.PageSetting.MarginTop, requestItem.PageSetting.MarginRight, requestItem.PageSetting.MarginBottom);
                    base.MarginWithGraphicsUnit = new PaddingWithGraphicsUnit()
                    {
                        PrintPageWidth = requestItem.PageSetting.PageWidth,
                        graphicsUnit = GraphicsUnit.Millimeter,
                        marginLeft = requestItem.PageSetting.MarginLeft,
                        marginTop = requestItem.PageSetting.MarginTop,
                        marginRight = requestItem.PageSetting.MarginRight,
                        marginBottom = requestItem.PageSetting.MarginBottom
                    };
                }
                else
                {
                    // Without a usable page setting, only an empty PaddingWithGraphicsUnit is set,
                    // and the base reader's PageSize and Margin stay as they were.
                    base.MarginWithGraphicsUnit = new PaddingWithGraphicsUnit();
                }
            }

            public PrintReceiptCommonRequestItem RequestItem
            {
                get { return this.requestItem; }
            }
        }
    }
}
