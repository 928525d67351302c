/*
 * Static helpers for hang orders. They build the table or area label for a mark number from either
 * the pending-order repository or hang-order storage, split unpaid orders off a partly paid group,
 * delete orders, and publish order groups online. The publish path runs from a mark number or
 * order UId, through item loading, to a HangOrderContent list. That list is backed up on a
 * background task and, when the TWorkLineUp user setting is "1", serialized and sent through
 * IHangOrderService.SaveHangOrderInOnlineV3.
 */
using Newtonsoft.Json;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PosTouch.DAL;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using PeltaLin.Infrastructure;

namespace PosTouch
{
    public class HangManagerBase
    {
        /// <summary>
        /// Discards every output except the table UId.
        /// </summary>
        internal static void GetLineUpByMarkNO(long markNO, out long tableUId)
        {
            var remark = "";
            var peopleQty = 0;
            decimal totalAmount = 0;
            DateTime? createTime = null;
            GetLineUpByMarkNO(markNO, out createTime, out totalAmount, out peopleQty, out remark, out tableUId);
        }


        /// <summary>
        /// Also returns the label text as tableNo, which can be the "{{none}}" marker when no order
        /// is found.
        /// </summary>
        internal static void GetLineUpByMarkNO(long markNO, out long tableUId,out string tableNo)
        {
            var remark = "";
            var peopleQty = 0;
            decimal totalAmount = 0;
            DateTime? createTime = null;
            tableNo = GetLineUpByMarkNO(markNO, out createTime, out totalAmount, out peopleQty, out remark,out tableUId);
        }

        /// <summary>
        /// Returns a display label for the order group behind markNO and fills the out values from
        /// it. Every output starts at a default, so an unknown markNO yields "{{none}}", zero
        /// amounts and tableUId 0. PosClientContext.IndustryVersion decides which store is read.
        /// </summary>
        internal static string GetLineUpByMarkNO(long markNO, out DateTime? createTime, out decimal totalAmount, out int peopleQty, out string remark, out long tableUId, List<long> tableUIdList = null)
        {
            string result = "";
            remark = "";
            peopleQty = 0;
            totalAmount=0;
            createTime = null;
            tableUId = 0;

            if (PosClientContext.IndustryVersion == IndustryVersion.PendingOrder)
            {
                var order = ObjectsContainer.GetObject<IPendingOrderRepository>().GetPendinOrderByUid(markNO)?.Order;
                if (order != null)
                {
                    createTime = order.CreatedDateTime;
                    remark = order.Remark;
                    peopleQty = order.PeopleCount;
                    totalAmount = order.TotalAmount;
                    // With a positive TableUid, the label is "area table", or just the table name
                    // when the area is missing, and stays empty when the table is not found.
                    // Otherwise the non-positive TableUid is returned as text, for example "0".
                    if (order.TableUid > 0)
                    {
                        var table = RestaurantTableService.GetRestaurantTableByUId(order.TableUid);
                        if (table != null)
                        {
                            var area = RestaurantAreaService.GetRestaurantAreaByUId(table.RestaurantAreaUId);
                            if (area != null)
                            {
                                result = $"{area.Name} {table.Name}";
                            }
                            else
                            {
                                result = table.Name;
                            }
                        }
                        tableUId = order.TableUid;
                        if (tableUIdList != null)
                        {
                            // When tableUIdList is supplied, table UIds are appended through
                            // Ticket.AddLongValue.
                            Ticket.AddLongValue(tableUIdList, tableUId);
                        }
                    }
                    else
                    {
                        result = order.TableUid.ToString();
                    }
                }
                else
                {
                    result = "{{none}}";
                }
            }
            else
            {
                var hangOrder = GetHangOrderByMarkNO(markNO);
                if (hangOrder == null || hangOrder.UId == 0)
                {
                    result = "{{none}}";
                }
                else
                {
                    createTime = hangOrder.Datetime;
                    remark = hangOrder.Remark;
                    peopleQty = hangOrder.PeopleQty;
                    totalAmount = hangOrder.TotalAmount;
                    // With a valid area, the label lists the area followed by every table name,
                    // such as "Hall A1 A2". tableUId keeps the first table's UId.
                    if (hangOrder.restaurantArea != null && hangOrder.restaurantArea.UId > 0)
                    {
                        result = hangOrder.restaurantArea.Name;
                        var restaurantTables = hangOrder.restaurantTable;
                        if (restaurantTables != null)
                        {
                            foreach (var t in restaurantTables)
                            {
                                result = result + " " + t.Name;
                                if (tableUId == 0)
                                {
                                    tableUId = t.UId;
                                }
                                if (tableUIdList != null)
                                {
                                    Ticket.AddLongValue(tableUIdList, t.UId);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without an area, the stored TableUId string is shown with its trailing
                        // semicolons removed.
                        result = (hangOrder.TableUId ?? "").TrimEnd(';');
                    }
                    // A non-empty ByName replaces whatever label was built above.
                    if (!string.IsNullOrEmpty(hangOrder.ByName))
                    {
                        result = hangOrder.ByName;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds "area table1 table2 …" for one hang order. It returns an empty string when either
        /// the area or the table list is null.
        /// </summary>
        internal static string GetLineUpForHangOrder(HangOrder ho)
        {
            string result = "";
            if (ho.restaurantArea == null || ho.restaurantTable == null)
            {
                return result;
            }
            result = ho.restaurantArea.Name;
            foreach (var t in ho.restaurantTable)
            {
                result = result + " " + t.Name;
            }
            return result;
        }

        internal static HangOrder GetHangOrderByMarkNO(long markNO)
        {
            return HangOrderServiceBase.GetHangOrderByMarkNO(markNO);
        }

        /// <summary>
        /// Moves the unpaid orders of a group to a new mark number, splitting a partly paid group
        /// in two. This needs at least one order with a nonzero PayFlag, at least one with PayFlag
        /// 0, and PaymentInfo that deserializes. Otherwise nothing changes and false is returned.
        /// </summary>
        internal static bool SplitUnPaidHangOrders(IEnumerable<HangOrder> hangOrders)
        {
            if (hangOrders == null || hangOrders.Count() == 0)
            {
                return false;
            }

            // Only the first paid order is used. Its payAmount is passed with its UId and mark
            // number to ModifyHangOrderTotalAmountByMarkNO.
            var ho = hangOrders.FirstOrDefault(e => e.PayFlag != 0);
            if (ho == null)
            {
                return false;
            }

            var noPaidHos = hangOrders.Where(e => e.PayFlag == 0);
            if (noPaidHos == null || noPaidHos.Count() == 0)
            {
                return false;
            }

            var y = JsonHelper.ToObject<cn.dalrerio.peltalin.sync.entity.SyncHangOrder>(ho.PaymentInfo);
            if (y == null)
            {
                return false;
            }

            var amount = y.payAmount;

            var newMarkNo = UIdGenerator.CreateNew();

            // The in-memory MarkNo change and the repository update both use the PayFlag 0 orders.
            // The filter is re-evaluated each time it is enumerated.
            foreach (var t in noPaidHos)
            {
                t.MarkNo = newMarkNo;
            }

            if (ObjectsContainer.GetObject<IHangOrderRepository>().UpdateMarkNoByHangOrderUids(noPaidHos.Select(e => e.UId), newMarkNo))
            {
                // Both groups are republished only when the mark-number update and the amount
                // change both report success.
                if (HangOrderServiceBase.ModifyHangOrderTotalAmountByMarkNO(ho.UId, ho.MarkNo, amount))
                {
                    SaveHangOrdersInOnlineFromMarkNo(ho.MarkNo);
                    SaveHangOrdersInOnlineFromMarkNo(newMarkNo);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the deletion count from HangOrderServiceBase. When at least one order was
        /// removed and ApplyTablePayType is "1", the using-table cache is also cleared.
        /// </summary>
        internal static int DeleteHangOrderAndItemByMarkNOForHost(long markNO, string operateRemark = "")
        {
            int hangOrders = HangOrderServiceBase.DeleteHangOrderAndItemByMarkNO(markNO);
            var settingRepo = ObjectsContainer.GetObject<ISystemSettingRepository>();
            if (hangOrders > 0 && settingRepo.EqualsValue(SystemSettingKey.ApplyTablePayType, "1"))
            {
                var usingTableRepository = ObjectsContainer.GetObject<IUsingTableRepository>();
                usingTableRepository.ClearUsingTableCache();
            }
            return hangOrders;
        }

        /// <summary>
        /// Publishes every order under markNO and does nothing for an empty group.
        /// </summary>
        internal static void SaveHangOrdersInOnlineFromMarkNo(long markNO, bool updateHangOrderItemPrice = false)
        {
            var hangOrders = HangOrderServiceBase.GetHangOrdersByMarkNO(markNO);
            if (hangOrders == null || !hangOrders.Any())
            {
                return;
            }
            SaveHangOrdersInOnline(hangOrders, updateHangOrderItemPrice);
        }


        internal static void SaveHangOrdersInOnline(long hangOrderUId)
        {
            var hangOrders = HangOrderServiceBase.GetHangOrdersByUId(hangOrderUId);
            if (hangOrders == null || !hangOrders.Any())
            {
                return;
            }
            SaveHangOrdersInOnline(hangOrders);
        }

        /// <summary>
        /// Loads the items for all given orders in one query and groups them by HangOrderUId,
        /// leaving out orders without items. With updateHangOrderItemPrice set, each item's
        /// CurrPrice is first replaced by its PromotionalPrice.
        /// </summary>
        internal static void SaveHangOrdersInOnline(IEnumerable<HangOrder> orders, bool updateHangOrderItemPrice = false)
        {
            var allHangOrderItems = HangOrderItemService.GetHangOrderItemByOrderIds(orders.Select(e => e.UId).ToArray());
            if (allHangOrderItems == null || !allHangOrderItems.Any())
            {
                return;
            }
            if(updateHangOrderItemPrice)
            {
                foreach (HangOrderItem rowItem in allHangOrderItems)
                {
                    rowItem.CurrPrice = rowItem.PromotionalPrice;
                }
            }
            var hos = new List<HangOrderContent>();
            foreach(var order in orders)
            {
                var items = allHangOrderItems.Where(T => T.HangOrderUId == order.UId);
                if (items != null && items.Any())
                {
                    hos.Add(new HangOrderContent()
                    {
                        Order = order,
                        HangOrderItems = items.ToList()
                    });
                }
            }
            SaveHangOrdersInOnline(hos);
        }


        internal static void SaveHangOrdersInOnline(IEnumerable<HangOrderContent> hangOrderContents)
        {
            if (hangOrderContents == null || !hangOrderContents.Any())
            {
                return;
            }
            // The backup task is not awaited, so it can overlap with the rest of this method.
            Task.Factory.StartNew(() =>
            {
                var repository = ObjectsContainer.GetObject<IHangOrderRepository>();
                foreach (var content in hangOrderContents)
                {
                    if (content.Order != null)
                    {
                        repository.Backup(new List<long>() { content.Order.UId });
                    }
                }
                return;
            });
            // The first content with a non-null Order supplies the request's uid, time, table and
            // area. The order number comes from the first content overall and falls back to that
            // order's WebOrderNO.
            var order = hangOrderContents.Where(T => T.Order != null)?.FirstOrDefault()?.Order;
            if (order == null)
            {
                return;
            }
            var orderNo = hangOrderContents.FirstOrDefault().OrderNo;
            if (string.IsNullOrEmpty(orderNo))
            {
                orderNo = order.WebOrderNO;
            }
            // The backup runs regardless of this setting. The online request is sent only when
            // TWorkLineUp is "1".
            if (!(ObjectsContainer.GetObject<IUserConfigRepository>().EqualsValue(UserConfigKeys.TWorkLineUp, "1")))
            {
                return;
            }

            var hot = ObjectsContainer.GetObject<IHangOrderService>();
            string result = string.Empty;
            var ho = new HangOrderOnlineParams();
            TableContext tableInfo = new TableContext()
            {
                UserId = SecurityContext.Account.UserIdInt,
                PeopleCount = order.PeopleQty,
            };
            if (!string.IsNullOrEmpty(order.Customer))
            {
                // The customer is read from the order's JSON, and its UId is used only when
                // positive.
                var customer = JsonHelper.ToObject<Customer>(order.Customer) ?? new Customer();
                if (((UserBase)customer).UId > 0)
                {
                    tableInfo.CustomerUid = ((UserBase)customer).UId;
                }
            }
            var contents = new List<HangOrderContent>();
            foreach (var row in hangOrderContents)
            {
                if (row.Order != null)
                {
                    // Items with that fixed ProductUId are dropped, and enableSN is cleared on
                    // each BelongProduct. These changes are made in place on the caller's
                    // HangOrderContent objects.
                    row.HangOrderItems = row.HangOrderItems?.Where(T => T.ProductUId != 999912388869479999L)?.ToList();
                    if (row.HangOrderItems != null && row.HangOrderItems.Any())
                    {
                        foreach(var hotItem in row.HangOrderItems)
                        {
                            if(hotItem.BelongProduct!=null)
                            {
                                hotItem.BelongProduct.enableSN = null;
                            }
                        }
                        var wo = row.Order;
                        // Totals and remarks are accumulated over the orders that still have
                        // items. For example, remarks "a" and "b" become "a;b" after the trailing
                        // separator is trimmed.
                        tableInfo.TotalAmount += wo.TotalAmount;
                        if (!string.IsNullOrEmpty(wo.Remark))
                        {
                            tableInfo.Remark += $"{wo.Remark};"; 
                        }
                        contents.Add(row);
                    }
                }
            }
            if(!string.IsNullOrEmpty(tableInfo.Remark))
            {
                tableInfo.Remark = tableInfo.Remark.TrimEnd(';');
            }
            ho.TableContext = tableInfo;
            ho.HangOrderContents = contents;
            var apporder = new SaveHangOrderInOnlineRequestModel();
            apporder.hangOrderTemp = new HangOrderTemp()
            {
                userId = SecurityContext.Account.UserIdInt,
                uid = order.UId,
                hangTime = order.Datetime,
                details = JsonHelper.ToJson<HangOrderOnlineParams>(ho),
                status = 0, // 0 新单 1处理中 2已接单 3配送中 4已配送 5已完成 6取消中,7已取消
                tableNo=order.TableUId, 
                restaurantAreaUid = order.AreaUId,
                orderNo = orderNo,
                hostExtensionVersion = "V3"
            };
             // The service writes its response into result by reference, and result is not read
             // afterwards.
             hot.SaveHangOrderInOnlineV3(apporder, ref result);
        }
    }
}
