using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PosTouch._Common.Printer.PrintDataReader.KitchenTicket;

namespace PosTouch.P
{
    /// <summary>
    /// How the kitchen print controller lays the dishes of an order out over print tasks, one task per
    /// printer and copy: all dishes on one ticket, one ticket per dish, one per category, or (for a
    /// Chinese-food dish with ingredients) one line per ingredient. The order-level fields of each
    /// ticket are the order's (BuildPrintModel); the dishes carry their printer's name.
    /// </summary>
    partial class KitchenTicketController
    {
        /// <summary>The products of the order whose kitchen tickets go to a kitchen display (KDS).</summary>
        private HashSet<long> QueryKdsProcessProductUids(IEnumerable<long> productUids)
        {
            var result = new HashSet<long>();
            if (productUids == null || !ProductPrinterManager.IsExistKDS)
            {
                return result;
            }
            foreach (var productUid in productUids.Distinct())
            {
                var printerUids = ProductPrinterManager.GetPrinterUIdsByProductUId(productUid, null);
                long printerUid;
                if (printerUids.Any(o => long.TryParse(o, out printerUid) && ProductPrinterManager.GetAddressByPrinterUId(printerUid)?.DeviceType == (int)DeviceType.KDS))
                {
                    result.Add(productUid);
                }
            }
            return result;
        }

        /// <summary>A call-up print (the order sent to be cooked, flag 13) keeps the rule's print type on its tasks.</summary>
        private bool ShouldUseCallUpPrintType(KictchenTicketPrintModel printModel, KictchenTicketPrintItemModel item, bool isCallUp)
        {
            return isCallUp || printModel.Flag == 13;
        }

        /// <summary>How many copies a rule asks for; at least one.</summary>
        private int GetEffectivePrintQuantity(KictchenTicketPrintModel printModel, KictchenTicketPrintItemModel item, int printQuantity, bool isCallUp = false)
        {
            return Math.Max(1, printQuantity);
        }

        /// <summary>The task of the printer and copy, added to the list when it has none yet.</summary>
        private KicthenTicketPrintTask GetOrCreatePrintTask(UserPrinter printer, List<KicthenTicketPrintTask> tasks, int copyIndex)
        {
            var task = tasks.FirstOrDefault(o => o.DeviceUid == printer.UId && o.PrintCopyIndex == copyIndex);
            if (task == null)
            {
                task = NewPrintTask(printer, copyIndex);
                tasks.Add(task);
            }
            return task;
        }

        private static KicthenTicketPrintTask NewPrintTask(UserPrinter printer, int copyIndex)
        {
            return new KicthenTicketPrintTask
            {
                DeviceUid = printer.UId,
                PrintCopyIndex = copyIndex,
                Address = printer.Address,
                DrivePrintName = printer.DrivePrintName,
                KictchenTicketPrintModels = new List<KictchenTicketPrintModel>()
            };
        }

        /// <summary>A ticket of the order for the printer, without dishes.</summary>
        private KictchenTicketPrintModel BuildPrintModel(KictchenTicketPrintModel printModel, UserPrinter printer, int? printType)
        {
            var model = printModel.CopyForPrinter();
            model.DeviceId = printer.UId;
            model.PrinterUid = printer.UId;
            model.Name = printer.Name;
            model.DrivePrintName = printer.DrivePrintName;
            model.PrintMode = printer.PrintMode;
            model.PrintAddress = printer.Address;
            model.ReserveAddress = printer.ReserveAddress;
            model.PrintSize = printer.GetPrintSize();
            model.PrintSort = printer.PrintSort;
            model.IsKitchenPrintUseTicketPrintDevice = printer.IsKitchenPrintUseTicketPrintDevice;
            model.IsCheckPrinterState = printer.IsCheckPrinterState;
            model.PrintType = printType;
            model.Items = new List<KictchenTicketPrintItemModel>();
            model.TotalQuantity = decimal.Zero;
            return model;
        }

        private static void AddItem(KictchenTicketPrintModel model, KictchenTicketPrintItemModel item)
        {
            model.Items.Add(item);
            model.TotalQuantity += item.Quantity;
        }

        /// <summary>
        /// All the order's dishes on one ticket of the printer and copy (a dish sent with a status or
        /// quantity of its own is printed with that quantity).
        /// </summary>
        private void OnePrintKictchenTicketPrintModel(KictchenTicketPrintItemModel item, KictchenTicketPrintModel printModel, UserPrinter printer,
            List<KictchenTicketPrintModel> models, DishesStatus? dishesStatus, decimal? quantity, List<KicthenTicketPrintTask> tasks, bool isWeigh, int? printType, int copyIndex)
        {
            if (quantity.HasValue && !isWeigh)
            {
                item.Quantity = quantity.Value;
            }
            AddItemPrintTask(item, printModel, printer, tasks, printType, copyIndex);
        }

        /// <summary>The dish on the printer's ticket of the order (one ticket per printer and copy).</summary>
        private void AddItemPrintTask(KictchenTicketPrintItemModel item, KictchenTicketPrintModel printModel, UserPrinter printer, List<KicthenTicketPrintTask> tasks, int? printType, int copyIndex, bool isCallUp = false)
        {
            var task = GetOrCreatePrintTask(printer, tasks, copyIndex);
            var model = task.KictchenTicketPrintModels.FirstOrDefault();
            if (model == null)
            {
                model = BuildPrintModel(printModel, printer, printType);
                task.KictchenTicketPrintModels.Add(model);
            }
            AddItem(model, item);
        }

        /// <summary>The dish on a ticket of its own.</summary>
        private void AddSinglePrintTask(KictchenTicketPrintItemModel item, KictchenTicketPrintModel printModel, UserPrinter printer, List<KicthenTicketPrintTask> tasks, int? printType, int copyIndex, bool isCallUp = false)
        {
            var task = NewPrintTask(printer, copyIndex);
            var model = BuildPrintModel(printModel, printer, printType);
            AddItem(model, item);
            task.KictchenTicketPrintModels.Add(model);
            tasks.Add(task);
        }

        /// <summary>The dish on the printer's ticket of its category.</summary>
        private void AddCategoryPrintTask(KictchenTicketPrintItemModel item, KictchenTicketPrintModel printModel, UserPrinter printer, List<KicthenTicketPrintTask> tasks, int? printType, int copyIndex, bool isCallUp = false)
        {
            var task = GetOrCreatePrintTask(printer, tasks, copyIndex);
            var model = task.KictchenTicketPrintModels.FirstOrDefault(o => o.CategoryId == item.CategoryId);
            if (model == null)
            {
                model = BuildPrintModel(printModel, printer, printType);
                model.CategoryId = item.CategoryId;
                model.CategoryName = item.CategoryName;
                task.KictchenTicketPrintModels.Add(model);
            }
            AddItem(model, item);
        }

        /// <summary>A dish made of several ingredients: one line per ingredient on the ticket.</summary>
        private void SetOneIngredientMultiDishItem(KictchenTicketPrintItemModel item, KictchenTicketPrintModel ticketModel, List<KictchenTicketPrintModel> models)
        {
            var attributes = item.ProductAttributes?.ToList() ?? new List<ProductAttribute>();
            foreach (var attribute in attributes)
            {
                var line = item.CopyWithAttribute(attribute);
                AddItem(ticketModel, line);
            }
        }

        /// <summary>Forgets the kitchen devices read for the last print.</summary>
        private void ClearPrintSettingCache()
        {
            ProductPrinterManager.ClearUserPrinterCache(true);
        }

        /// <summary>The kitchen ticket flag a dish's status prints with.</summary>
        private int GetFlagByDishesStatus(DishesStatus dishesStatus)
        {
            switch (dishesStatus)
            {
                case DishesStatus.已取消:
                    return (int)KitchenFlag.Refund;
                case DishesStatus.已下单挂起:
                case DishesStatus.DelayedProduction:
                    return (int)KitchenFlag.Hang;
                case DishesStatus.UrgentProduction:
                    return (int)KitchenFlag.Urge;
                case DishesStatus.ServeOfFood:
                    return (int)KitchenFlag.Serve;
                case DishesStatus.RePrint:
                    return (int)KitchenFlag.Reprint;
                default:
                    return (int)KitchenFlag.Default;
            }
        }
    }
}
