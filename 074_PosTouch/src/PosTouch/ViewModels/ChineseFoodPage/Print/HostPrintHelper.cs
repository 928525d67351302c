/*
 * Sends receipt printing to the host print service resolved as IBaseClientAction, reporting
 * success as a bool and any text through msg. Bill, pre-order and cashier tickets go through
 * CommonTicketPrint, which resolves the template text, builds a print model from it and wraps it
 * in a single request item. Kitchen printing turns each task from KitchenTicketController into its
 * own item, and KDS sends a notice with no template. Every path that reaches the host ends in
 * CommonPrint. IsCommonHostPrintEnabled is a separate setting check that none of the print methods
 * consult.
 */
using PosTouch.Printer.PrintDataReader;
using PosTouch._Common.Printer.PrintDataReader.KitchenTicket;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.HostExtension.Objects;
using PeltaLin.HostExtension.Services;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System;
using System.Collections.Generic;
using P = PosTouch.P;

namespace PosTouch.ViewModels.ChineseFoodPage.Print
{
    internal static class HostPrintHelper
    {
        /// <summary>
        /// The tag-based reader is passed only when TagBillTicketDataReader.HasNewTemplate is true;
        /// otherwise the template comes from billTemplate itself.
        /// </summary>
        public static bool BillPrint(P.BillTemp billTemplate, int printCount, string description, out string msg)
        {
            return CommonTicketPrint(new CommonTicketPrintRequest
            {
                Temp = billTemplate,
                PrintAction = PrintAction.BillTicket,
                PrintCount = printCount,
                Description = description,
                EmptyTemplateMessage = "压桌单打印模板不能为空",
                DataReader = TagBillTicketDataReader.HasNewTemplate ? new TagBillTicketDataReader() : null
            }, out msg);
        }

        /// <summary>
        /// A null request or null Temp fails before any template lookup. A null request gets the
        /// generic message; otherwise the request's EmptyTemplateMessage is used, and the same
        /// message covers a template that resolves empty.
        /// </summary>
        private static bool CommonTicketPrint(CommonTicketPrintRequest request, out string msg)
        {
            msg = string.Empty;
            if (request == null || request.Temp == null)
            {
                msg = request?.EmptyTemplateMessage ?? "打印模板不能为空";
                return false;
            }

            var template = GetPrintTemplate(request.Temp, request.DataReader);
            if (string.IsNullOrEmpty(template))
            {
                msg = request.EmptyTemplateMessage;
                return false;
            }

            var printModel = PrintModelBuilder.FromTemplate(template, request.Temp);
            var requestModel = new PrintReceiptCommonRequestModel
            {
                PrintItems = new List<PrintReceiptCommonRequestItem>
                {
                    new PrintReceiptCommonRequestItem
                    {
                        // PrintCount of zero or below is sent as 1.
                        Action = request.PrintAction,
                        PrintCount = request.PrintCount > 0 ? request.PrintCount : 1,
                        Template = template,
                        TaskModel = printModel,
                        Description = request.Description
                    }
                }
            };

            // msg is overwritten by whatever the host call reports.
            return CommonPrint(requestModel, out msg);
        }

        private static bool CommonPrint(PrintReceiptCommonRequestModel requestModel, out string msg)
        {
            // Looked up on each call; when it yields null the method returns false with a message
            // instead of calling through.
            var hostAction = ObjectsContainer.GetObject<IBaseClientAction>();
            if (hostAction == null)
            {
                msg = "主机打印服务未初始化";
                return false;
            }

            return hostAction.CommonPrint(requestModel, out msg);
        }

        /// <summary>
        /// Prefers the reader's template and lets the reader adjust it through CheckTemplate
        /// against temp. The cast is a direct one, so any reader passed here must implement
        /// IPrinterInfoProvider. With no reader, or an empty reader template, the text from
        /// temp.GetCurrentContext() is used.
        /// </summary>
        private static string GetPrintTemplate(P.BaseTemp temp, TagTicketDataReader dataReader)
        {
            var template = string.Empty;
            if (dataReader != null)
            {
                template = dataReader.GetTemplate();
                if (!string.IsNullOrEmpty(template))
                {
                    ((IPrinterInfoProvider)dataReader).CheckTemplate(temp, ref template);
                }
            }

            if (string.IsNullOrEmpty(template))
            {
                template = temp.GetCurrentContext();
            }

            return template;
        }

        /// <summary>
        /// KDS output carries no template: the kitchen order and raw data travel in a
        /// KDSNoticeModel addressed to printId, and PrintCount is left at its default.
        /// </summary>
        public static bool DoKDS(long printId, KitchenOrder kitchenOrder, string data, out string msg)
        {
            msg = string.Empty;
            if (kitchenOrder == null || string.IsNullOrEmpty(data))
            {
                msg = "KDS厨打数据不能为空";
                return false;
            }

            var printItem = new PrintReceiptCommonRequestItem
            {
                Action = PrintAction.KDSPrint,
                PrinterUId = printId,
                KDSNoticeModel = new KDSNoticeModel
                {
                    KitchenOrder = kitchenOrder,
                    Data = data
                }
            };
            var requestModel = new PrintReceiptCommonRequestModel
            {
                PrintItems = new List<PrintReceiptCommonRequestItem> { printItem }
            };
            return CommonPrint(requestModel, out msg);
        }

        public static bool KitchenPrint(KictchenTicketPrintModel printModel, IEnumerable<V_TicketItem> vTicketItems, out string msg)
        {
            msg = string.Empty;
            if (printModel == null)
            {
                msg = "厨打数据不能为空";
                return false;
            }

            var printTasks = new P.KitchenTicketController().GetKitchenPrintTasks(printModel, vTicketItems);
            var printItems = BuildKitchenPrintItems(printTasks);
            // When no tasks are produced or every task is skipped, the method reports success
            // without contacting the host, and msg stays empty.
            if (printItems.Count == 0)
            {
                return true;
            }

            var requestModel = new PrintReceiptCommonRequestModel
            {
                PrintItems = printItems
            };
            return CommonPrint(requestModel, out msg);
        }

        private static List<PrintReceiptCommonRequestItem> BuildKitchenPrintItems(List<P.HostKitchenPrintTask> printTasks)
        {
            var printItems = new List<PrintReceiptCommonRequestItem>();
            // A null task list is treated as empty.
            foreach (var printTask in printTasks ?? new List<P.HostKitchenPrintTask>())
            {
                AddKitchenPrintItem(printItems, printTask);
            }
            return printItems;
        }

        private static void AddKitchenPrintItem(List<PrintReceiptCommonRequestItem> printItems, P.HostKitchenPrintTask printTask)
        {
            // Tasks that lack a model or data provider, or whose template resolves empty, are
            // dropped silently instead of failing the whole batch.
            if (printTask == null || printTask.TaskModel == null || printTask.DataProvider == null)
            {
                return;
            }

            var template = GetKitchenTemplate(printTask.DataProvider, printTask.TaskModel);
            if (string.IsNullOrEmpty(template))
            {
                return;
            }

            // Each kitchen item prints once, and its print model is built from the checked
            // template and the task's own model.
            printItems.Add(new PrintReceiptCommonRequestItem
            {
                Action = printTask.Action,
                PrinterUId = printTask.PrinterUId,
                Template = template,
                TaskModel = PrintModelBuilder.FromTemplate(template, printTask.TaskModel),
                Description = printTask.Description,
                PrintCount = 1
            });
        }

        /// <summary>
        /// Unlike GetPrintTemplate this uses a soft cast, so providers that are not
        /// IPrinterInfoProvider keep their template unchanged; an empty result is left for the
        /// caller to skip.
        /// </summary>
        private static string GetKitchenTemplate(ITextTemplatePrintDataProvider dataProvider, object taskModel)
        {
            var template = dataProvider.GetTemplate();
            var printerInfoProvider = dataProvider as IPrinterInfoProvider;
            if (printerInfoProvider != null)
            {
                printerInfoProvider.CheckTemplate(taskModel, ref template);
            }
            return template;
        }

        /// <summary>
        /// Same flow as BillPrint, with the pre-order action, message and reader.
        /// </summary>
        public static bool PreOrderPrint(P.PreOrderTemp preOrderTemplate, int printCount, string description, out string msg)
        {
            return CommonTicketPrint(new CommonTicketPrintRequest
            {
                Temp = preOrderTemplate,
                PrintAction = PrintAction.PreOrderTicket,
                PrintCount = printCount,
                Description = description,
                EmptyTemplateMessage = "预结单打印模板不能为空",
                DataReader = TagPreOrderTicketDataReader.HasNewTemplate ? new TagPreOrderTicketDataReader() : null
            }, out msg);
        }

        /// <summary>
        /// Enabled only when the stored value is exactly "1"; a missing setting reads as "0".
        /// </summary>
        public static bool IsCommonHostPrintEnabled()
        {
            return ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(SystemSettingKey.UseOOTPrintLib, "0") == "1";
        }

        /// <summary>
        /// No tag data reader is supplied, so the template always comes from ticketTemplate.
        /// </summary>
        public static bool CashierTicketPrint(P.TicketTemp ticketTemplate, int printNum, string description, out string msg)
        {
            return CommonTicketPrint(new CommonTicketPrintRequest
            {
                Temp = ticketTemplate,
                PrintAction = PrintAction.Ticket,
                PrintCount = GetCashierTicketPrintCount(printNum),
                Description = description,
                EmptyTemplateMessage = "收银小票打印模板不能为空"
            }, out msg);
        }

        /// <summary>
        /// An explicit positive printNum wins; otherwise the TicketPrintNum setting is used if it
        /// parses to a positive integer, else 1. For example, printNum 0 with setting "2" gives 2,
        /// and with setting "abc" or "0" gives 1.
        /// </summary>
        private static int GetCashierTicketPrintCount(int printNum)
        {
            if (printNum > 0)
            {
                return printNum;
            }

            int printCount;
            if (int.TryParse(ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(SystemSettingKey.TicketPrintNum, "1"), out printCount) && printCount > 0)
            {
                return printCount;
            }

            return 1;
        }

        /// <summary>
        /// Carries the per-ticket differences into CommonTicketPrint; DataReader may be null.
        /// </summary>
        private class CommonTicketPrintRequest
        {
            public P.BaseTemp Temp { get; set; }

            public PrintAction PrintAction { get; set; }

            public int PrintCount { get; set; }

            public string Description { get; set; }

            public string EmptyTemplateMessage { get; set; }

            public TagTicketDataReader DataReader { get; set; }
        }
    }
}
