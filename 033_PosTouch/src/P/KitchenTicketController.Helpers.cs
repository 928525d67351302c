/*
 * Prepares kitchen ticket data before printing and reports print results.
 * GetDefaultWaiMaiPrinterUids and IsChangeTablePrintDetail answer routing questions from
 * repositories and settings. SortItem and SortItemForTask reorder items, or whole print models, by
 * category and by product according to printer settings. SetTakeAwayNum, SetPocketInfo and
 * SetPackageItem reshape ticket items by splitting take-away quantities, labelling carts and
 * folding package sub-items under a header row. The two callbacks turn a finished PrintTask into a
 * PrintTaskDataReportModel, which is reported only when PosClientContext.IsChineseFood is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.POSExternalDeviceServiceFramework;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PosTouch._Common.Printer.PrintDataReader.KitchenTicket;

namespace PosTouch.P
{
    /// <summary>
    /// 打印厨房小票的控制器
    /// </summary>
    internal partial class KitchenTicketController
    {

        /// <summary>
        /// Returns null when the order is null, when it is not a platform order, or when the
        /// repository returns null. Otherwise each stored uid is converted to a string with
        /// Convert.ToString.
        /// </summary>
        private string[] GetDefaultWaiMaiPrinterUids(SocketOrder socketOrder)
        {
            if (socketOrder == null)
                return null;

            if (!SocketManagerBase.IsPlatformOrder(socketOrder))
                return null;

            var orderPlatforms = ObjectsContainer.GetObject<IUserPrinterRepository>(false).GetDefaultWaiMaiPrinterUids();
            if (orderPlatforms == null)
                return null;
            return orderPlatforms.Select(T => Convert.ToString(T)).ToArray();
        }

        //是否是更换产品打印小票
        private bool IsChangeTablePrintDetail(int flag)
        {
            // Returns false only when the flag is ChangeTable and CS_ChangeTabelPrintDetail is not
            // "1". An unset setting reads as "0". Every other flag returns true, so callers print
            // the detail by default.
            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            if ((PrintMethodFlag)flag == PrintMethodFlag.ChangeTable)
            {
                if (systemSettingRepository.GetValue(SystemSettingKey.CS_ChangeTabelPrintDetail, "0") != "1")
                    return false;
            }
            return true;
        }

        private void SortItem(KictchenTicketPrintModel printModel, bool isTotalPrinter = false)
        {
            // Items are reordered in place on the model. Nothing happens when there are no items,
            // or when a non-total printer's model is not PrintType 1.
            if (printModel == null || printModel.Items == null || printModel.Items.Count == 0)
                return;

            if (!isTotalPrinter && printModel.PrintType != 1)
                return;

            // OrderBy/ThenBy is a stable sort, so items with equal CategoryOrder and CategoryName
            // keep their incoming order.
            if (isTotalPrinter || printModel.PrintSort == 1)
            {
                printModel.Items = printModel.Items.OrderBy(T => T.CategoryOrder).ThenBy(T => T.CategoryName).ToList();
            }

            // If the model's DeviceId matches no printer, the product grouping below is skipped.
            var printer = ProductPrinterManager.GetAddressByPrinterUId(printModel.DeviceId);
            if (printer != null && printer.IsPrintDifTasteInSameProduct == 1)
            {
                // GroupBy keeps groups in order of first appearance and keeps item order within
                // each group, so items of one product become adjacent. For example, A(spicy), B,
                // A(mild) becomes A(spicy), A(mild), B. Items with a null Product share one group.
                printModel.Items = printModel.Items.GroupBy(it => it.Product?.uId).SelectMany(g => g).ToList();
            }
        }

       
        private void SortItemForTask(KicthenTicketPrintTask task)
        {
            // Works at model level rather than item level, keying each model by its first item. If
            // the printer is not found, the task is left unchanged.
            var printer = ProductPrinterManager.GetAddressByPrinterUId(task.DeviceUid);
            if (printer != null)
            {
                // A model with a null PrintType falls back to the printer's PrintType. A null
                // model list gives an empty type list, so nothing is reordered.
                var printTypes = task.KictchenTicketPrintModels?.Select(o => o.PrintType ?? printer.PrintType).Distinct().ToList() ?? new List<int>();
                if (printTypes.Contains(0) || printTypes.Contains(3))
                {
                    if (printer.PrintSort == 1)
                    {
                        // Models whose first item is missing get null keys, and these sort before
                        // models with values.
                        task.KictchenTicketPrintModels = task.KictchenTicketPrintModels.OrderBy(o => o.Items.FirstOrDefault()?.CategoryOrder).ThenBy(o => o.Items.FirstOrDefault()?.CategoryName).ToList();
                    }
                    // Grouping by product applies only when some model is type 0. Category sorting
                    // also accepts type 3.
                    if (printer.IsPrintDifTasteInSameProduct == 1 && printTypes.Contains(0))
                    {
                        task.KictchenTicketPrintModels = task.KictchenTicketPrintModels.GroupBy(it => it.Items.FirstOrDefault()?.Product?.uId).SelectMany(g => g).ToList();
                    }
                }
            }
        }

        //设置外卖份数
        private IEnumerable<PeltaLin.Domain.Objects.TicketItem> SetTakeAwayNum(IEnumerable<PeltaLin.Domain.Objects.TicketItem> ticketItems)
        {
            // Outside the ChineseFood industry version, the input is returned untouched.
            if (PeltaLin.Domain.Objects.PosClientContext.IndustryVersion != PeltaLin.Domain.Objects.IndustryVersion.ChineseFood)
                return ticketItems;
            // Returns the same sequence object when no item has a take-away quantity, so callers
            // only get a new list when a split may happen.
            if (ticketItems == null || ticketItems.Count() == 0 || !ticketItems.Any(T => T.TakeAwayNum > 0))
                return ticketItems;

            List<PeltaLin.Domain.Objects.TicketItem> list = new List<PeltaLin.Domain.Objects.TicketItem>();
            foreach (var ticketItem in ticketItems)
            {
                if (ticketItem.TakeAwayNum == 0)
                {
                    //不需要拆分
                    list.Add(ticketItem);
                }
                else
                {
                    // An item whose take-away quantity covers its whole quantity is kept as one
                    // item, with TakeAwayNum unchanged.
                    if (ticketItem.TakeAwayNum >= ticketItem.Quantity)
                    {
                        list.Add(ticketItem);
                    }
                    else
                    {
                        // Example: Quantity 5, TakeAwayNum 2, SellPrice 10. The clone becomes
                        // Quantity 2, TakeAwayNum 2, TotalAmount 20 and is added first. The
                        // original becomes Quantity 3, TotalAmount 30, TakeAwayNum 0. The original
                        // item is changed in place, so the caller's object sees the new values.
                        var newTicketItemQty = ticketItem.Quantity - ticketItem.TakeAwayNum;
                        // The JSON clone is a separate object, so changing the take-away part does
                        // not touch the original item.
                        var newTicketItem = ticketItem.CloneByJson() as PeltaLin.Domain.Objects.TicketItem;
                        {
                            //拆出一个外卖SKU
                            newTicketItem.Quantity = ticketItem.TakeAwayNum;
                            newTicketItem.TakeAwayNum = ticketItem.TakeAwayNum;
                            newTicketItem.TotalAmount = newTicketItem.Quantity * newTicketItem.SellPrice;
                            list.Add(newTicketItem);
                        }
                        {
                            //然后原始的SKU就只有非外卖数量了	
                            ticketItem.Quantity = newTicketItemQty;
                            ticketItem.TotalAmount = newTicketItemQty * ticketItem.SellPrice;
                            ticketItem.TakeAwayNum = 0;
                            list.Add(ticketItem);
                        }
                    }
                }
            }
            return list;
        }
        //设置口袋信息
        private void SetPocketInfo(IEnumerable<PeltaLin.Domain.Objects.TicketItem> ticketItems)
        {
            // Nothing is labelled unless at least one item has a CartId.
            if (ticketItems == null || ticketItems.Count() == 0 || !ticketItems.Any(T => !string.IsNullOrEmpty(T.CartId)))
                return;
            var index = 1;
            var itemGrop = ticketItems.GroupBy(T => T.CartId);
            // A single group means every item is in the same cart, or none is. In that case no
            // cart label is written.
            if (itemGrop.Count() <= 1)
                return;
            foreach (var item1 in itemGrop)
            {
                // Null and empty CartId form separate groups, and neither is labelled. For
                // example, CartIds "1", "1", "2" give CartName "1号口袋" twice and "2号口袋" once.
                if (!string.IsNullOrEmpty(item1.Key))
                {
                    foreach (var item2 in item1)
                    {
                        item2.CartName = $"{item1.Key}" + "号口袋";
                    }
                    index++;
                }
            }
        }

        #region 回调
        /// <summary>
        /// A null task is ignored. The report model carries the failure message, and device, table
        /// and product details when the document has a CommonProperty.
        /// </summary>
        public void PrintFailedCallBack(string msg, PrintTask task, IPrintAdapter printAdapter)
        {
            if (task == null)
                return;

            var sb = new StringBuilder();
            sb.AppendLine($"客户端版本： {PosClientContext.ApplicationVersion}");
            sb.AppendLine($"打印时间： {task.AddQueueTime.ToString("yyyy/MM/dd HH:mm:ss")}");
            if (!string.IsNullOrEmpty(msg))
                sb.AppendLine($"失败原因： {msg}");
            sb.AppendLine();

            var printLog = new PeltaLin.Domain.Objects.DataReport.PrintTaskDataReportModel
            {
                Id = task.Id,
                PrintAction = task.PrintAction.ToString(),
                RetryTimes = task.RetryTimes,
                AddQueueTime = task.AddQueueTime,
                Msg = msg,
            };

            var printDocument = task.GetPrintDocument();
            if (printDocument != null && printDocument.CommonProperty != null)
            {
                if (!string.IsNullOrEmpty(printDocument.CommonProperty.DeviceName))
                    sb.AppendLine($"设备名称： {printDocument.CommonProperty.DeviceName}");
                if (!string.IsNullOrEmpty(printDocument.CommonProperty.TableInfo))
                    sb.AppendLine($"区域： {printDocument.CommonProperty.TableInfo}");
                if (!string.IsNullOrEmpty(printDocument.CommonProperty.CashierInfo))
                    sb.AppendLine($"操作员： {printDocument.CommonProperty.CashierInfo}");
                if (!string.IsNullOrEmpty(printDocument.CommonProperty.ProductInfo))
                    sb.AppendLine($"具体商品： {printDocument.CommonProperty.ProductInfo}");

                printLog.TableInfo = printDocument.CommonProperty.TableInfo;
                printLog.ProductInfo = printDocument.CommonProperty.ProductInfo;
                printLog.DeviceName = printDocument.CommonProperty.DeviceName;
                printLog.Address = printDocument.CommonProperty.Address;
                printLog.DriverName = printDocument.CommonProperty.DriverName;
            }
            //如果是中餐的话，只上报打印失败的信息
            if (PosClientContext.IsChineseFood)
            {
                // The failure is reported under PrintDetailFailed, serialized with ToJson, only
                // when IsChineseFood is set.
                DataReportServicesFactory.DataReportService.ReportValue(PeltaLin.Domain.Objects.DataReportKey.PrintDetailFailed, printLog.ToJson());
            }
        }

        /// <summary>
        /// Builds the same report model as the failure path, but without Msg, and reports it under
        /// PrintDetailSuccess only for Chinese food. The task is dereferenced without a null check.
        /// </summary>
        public void PrintSuccessCallBack(PrintTask task, IPrintAdapter printAdapter)
        {
            PeltaLin.Domain.Objects.DataReport.PrintTaskDataReportModel printLog = new PeltaLin.Domain.Objects.DataReport.PrintTaskDataReportModel
            {
                Id = task.Id,
                PrintAction = task.PrintAction.ToString(),
                RetryTimes = task.RetryTimes,
                AddQueueTime = task.AddQueueTime
            };

            var printDocument = task.GetPrintDocument();
            if (printDocument != null && printDocument.CommonProperty != null)
            {
                printLog.TableInfo = printDocument.CommonProperty.TableInfo;
                printLog.ProductInfo = printDocument.CommonProperty.ProductInfo;
                printLog.DeviceName = printDocument.CommonProperty.DeviceName;
                printLog.Address = printDocument.CommonProperty.Address;
                printLog.DriverName = printDocument.CommonProperty.DriverName;
            }

            //如果是中餐的话，只上报打印成功的信息
            if (PosClientContext.IsChineseFood)
            {
                DataReportServicesFactory.DataReportService.ReportValue(PeltaLin.Domain.Objects.DataReportKey.PrintDetailSuccess, printLog.ToJson());
            }
        }
        #endregion

        /// <summary>
        /// Regular items pass through in order. Each package gets one header item, created at its
        /// first sub-item's position, and later sub-items are appended to that header. For example,
        /// N1, P(a)1, N2, P(a)2 becomes N1, H(a){P(a)1, P(a)2}, N2.
        /// </summary>
        private List<KictchenTicketPrintItemModel> SetPackageItem(List<KictchenTicketPrintItemModel> itemList, int? printType = null)
        {
            List<KictchenTicketPrintItemModel> result = new List<KictchenTicketPrintItemModel>();
            var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false);
            foreach (var item in itemList)
            {
                // 普通商品
                if (string.IsNullOrEmpty(item.PackageUid) || item.PackageUid == "0")
                {
                    result.Add(item);
                    continue;
                }

                // 套餐子商品
                var _item = result.FirstOrDefault(o => o.PackageUid == item.PackageUid);
                if (_item != null)
                {
                    // The current sub-item list is copied to a List, extended, and assigned back,
                    // which works whatever enumerable type PackageProducts holds.
                    var packageProducts = _item.PackageProducts.ToList();
                    // 套餐子商品缩进
                    if (item.Product != null)
                    {
                        // Only sub-items that carry a Product are marked for indentation.
                        item.IsIndent = true;
                    }
                    packageProducts.Add(item);
                    _item.PackageProducts = packageProducts;
                }
                else
                {
                    KictchenTicketPrintItemModel newItem = new KictchenTicketPrintItemModel();
                    newItem.KDSUid = item.KDSUid;
                    newItem.ProductAttributes = item.ProductAttributes;
                    newItem.AttributeList = item.AttributeList;
                    newItem.AttributeHasPriceList = item.AttributeHasPriceList;
                    newItem.PackageUid = item.PackageUid;
                    // 商品批价单上打印套餐，先不打印套餐名称
                    if (!(userConfigRepository.EqualsValue(UserConfigKeys.IsPrintPackageName,"0")
                        && (printType == (int)ObjectsEnums.PrintType.BillType
                        || printType == (int)ObjectsEnums.PrintType.PrintMethodAllType)))
                    {
                        newItem.Package = item.Package;
                    }

                    if (item.PackageDetail != null)
                    {
                        // A combo-group product cached in GlobalProperty is used when present.
                        // Otherwise a header Product is built from the detail's name and price.
                        if (GlobalProperty.CURRENTCOMBOGROPRODUCT.ContainsKey(item.PackageDetail.PromotionComboGroupUId))
                        {
                            newItem.Product = GlobalProperty.CURRENTCOMBOGROPRODUCT[item.PackageDetail.PromotionComboGroupUId];
                        }
                        else
                        {
                            newItem.Product = new Product
                            {
                                name = item.PackageDetail.Name,
                                sellPrice = item.PackageDetail.SellPrice ?? 0M,
                            };


                        }
                        newItem.CategoryId = 9527;
                        newItem.CategoryOrder = 99999;
                        // Quantity defaults to 1 and price to 0 when the detail leaves them null.
                        newItem.Quantity = item.PackageDetail.Qty ?? 1M;
                        newItem.Price = item.PackageDetail.SellPrice ?? 0M;
                        newItem.Subtotal = item.PackageDetail.Price;
                    }
                    else if (item.StandardPackage != null)
                    {
                        newItem.Product = new Product
                        {
                            name = item.StandardPackage.Name,
                            sellPrice = item.StandardPackage.Price
                        };
                        newItem.Quantity = item.StandardPackage.Qty;
                        newItem.Price = item.StandardPackage.Price;
                        // The subtotal is quantity times price, for example 2 × 15 = 30.
                        newItem.Subtotal = newItem.Quantity * newItem.Price;
                    }
                    else if (item.TakeawayPackage != null)
                    {
                        newItem.Product = new Product
                        {
                            name = item.TakeawayPackage.Name,
                            sellPrice = item.TakeawayPackage.Price
                        };
                        // For take-away packages the header's PackageUid is replaced with the
                        // take-away package Uid as a string.
                        newItem.PackageUid = item.TakeawayPackage.Uid.ToString();
                        newItem.Quantity = item.TakeawayPackage.Qty;
                        newItem.Price = item.TakeawayPackage.Price;
                        newItem.Subtotal = newItem.Quantity * newItem.Price;
                        // 商品批价单上打印套餐，先不打印套餐名称
                        if (!(userConfigRepository.EqualsValue(UserConfigKeys.IsPrintPackageName, "0")
                            && (printType == (int)ObjectsEnums.PrintType.BillType
                            || printType == (int)ObjectsEnums.PrintType.PrintMethodAllType)))
                        {
                            newItem.Package = item.TakeawayPackage.Name;
                        }
                    }
                    // 套餐子商品缩进
                    if (item.Product != null)
                    {
                        item.IsIndent = true;
                    }
                    // The header starts with the triggering sub-item as its only child. It copies
                    // print flag, hotpot type, auxiliary quantity and discount details from that
                    // sub-item.
                    newItem.PackageProducts = new List<KictchenTicketPrintItemModel> { item };
                    newItem.PrintFlag = item.PrintFlag;
                    newItem.HotpotType = item.HotpotType;
                    newItem.AuxiliaryUnitQuantity = item.AuxiliaryUnitQuantity;
                    newItem.DiscountDetails = item.DiscountDetails;
                    result.Add(newItem);
                }
            }
            // The result can be shorter than the input, since each package becomes one header row.
            return result;
        }
    }
}
