#region
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Persistence;
using PendingOrder = PeltaLin.Domain.Objects.PendingOrder;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;
using PendingOrderItem = PeltaLin.Domain.Objects.PendingOrderItem;
using PendingOrderPayment = PeltaLin.Domain.Objects.PendingOrderPayment;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;
#endregion

namespace PeltaLin.HostExtension.DataServices
{
    /// <summary>
    ///     ChangeTableStatusAndPendingOrderSimpleService
    /// </summary>
    internal class ChangeTableStatusAndPendingOrderSimpleService : BaseDataService
    {
        /// <summary>
        ///     GetOrderSimpleByTableStatusUid
        ///     Used to get the pending order with Lack database updates, according to the table status UID.
        /// </summary>
        /// <param name="userId">
        ///     {int}
        ///     userId
        /// </param>
        /// <param name="tableStatusUid">
        ///     {long}
        ///     tableStatusUid
        /// </param>
        /// <returns>
        ///     {ChangeTableStatusAndPendingOrderSimpleDto}
        /// </returns>
        public ChangeTableStatusAndPendingOrderSimpleDto GetOrderSimpleByTableStatusUid(int userId, long tableStatusUid)
        {
            // The connection is opened per call and disposed when the overload below returns. Each
            // query runs on this one connection.
            using (ConnectionWrapper conn = CreateHostConn(userId))
            {
                return GetOrderSimpleByTableStatusUid(conn, userId, tableStatusUid);
            }
        }

        /// <summary>
        ///     GetOrderSimpleByTableStatusUid
        ///     Used to get the pending order with Lack database updates, according to the table status UID.
        /// </summary>
        /// <param name="conn">
        ///     {ISQLExecutor}
        ///     Used to execute SQL work with host.
        /// </param>
        /// <param name="userId">
        ///     {int}
        ///     userId
        /// </param>
        /// <param name="tableStatusUid">
        ///     {long}
        ///     tableStatusUid
        /// </param>
        /// <returns>
        ///     {ChangeTableStatusAndPendingOrderSimpleDto}
        /// </returns>
        public ChangeTableStatusAndPendingOrderSimpleDto GetOrderSimpleByTableStatusUid(ISQLExecutor conn, int userId, long tableStatusUid)
        {
            var simple = new ChangeTableStatusAndPendingOrderSimpleDto();
            PendingOrderService pendingOrderService = new PendingOrderService();
            var pendingOrder = pendingOrderService.GetPendingOrderByTableStatusUid(conn, userId, tableStatusUid);
            if (pendingOrder != null)
            {
                // IsUpdateSimple marks this as the order header only, with no items or payments.
                // IsIncUpdate marks it as an incremental change rather than a full load.
                var simpleExtend = new PendingOrderExtend
                                   {
                                       Order = pendingOrder,
                                       IsUpdateSimple = true,
                                       IsIncUpdate = true
                                   };
                // A missing order leaves OrderExtends null, not an empty list, so callers must
                // allow for null.
                simple.OrderExtends = new List<PendingOrderExtend> { simpleExtend };
            }
            var tableStatusService = new TableStatusService();
            var tableStatus = tableStatusService.GetTableStatusByUid(conn, userId, tableStatusUid);
            // The table status is loaded even when no pending order exists, so a freed table still
            // sends its status.
            if (tableStatus != null)
            {
                simple.TableStatuses = new List<TableStatus> {tableStatus};
            }
            return simple;
        }

        /// <summary>
        ///     GetOrderByTableStatusUid
        /// </summary>
        /// <param name="userId">
        ///     {int}
        ///     userId
        /// </param>
        /// <param name="tableStatusUid">
        ///     {long}
        ///     tableStatusUid
        /// </param>
        /// <returns>
        ///     {ChangeTableStatusAndPendingOrderSimpleDto}
        /// </returns>
        public ChangeTableStatusAndPendingOrderSimpleDto GetOrderByTableStatusUid(int userId, long tableStatusUid)
        {
            // The connection is opened here and disposed once the overload that takes a connection
            // returns.
            using (ConnectionWrapper conn = CreateHostConn(userId))
            {
                return GetOrderByTableStatusUid(conn, userId, tableStatusUid);
            }
        }
        /// <summary>
        ///     GetOrderByTableStatusUid
        /// </summary>
        /// <param name="conn">
        ///     {ISQLExecutor}
        ///     Used to execute SQL work with host.
        /// </param>
        /// <param name="userId">
        ///     {int}
        ///     userId
        /// </param>
        /// <param name="tableStatusUid">
        ///     {long}
        ///     tableStatusUid
        /// </param>
        /// <returns>
        ///     {ChangeTableStatusAndPendingOrderSimpleDto}
        /// </returns>
        public ChangeTableStatusAndPendingOrderSimpleDto GetOrderByTableStatusUid(ISQLExecutor conn, int userId, long tableStatusUid)
        {
            var simple = new ChangeTableStatusAndPendingOrderSimpleDto();
            PendingOrderService pendingOrderService = new PendingOrderService();
            // GetOrderExtendByTableStatusUid returns a complete extend, so none of the simple or
            // incremental flags are set here.
            PendingOrderExtend order = pendingOrderService.GetOrderExtendByTableStatusUid(conn, userId, tableStatusUid);
            if (order != null)
            {
                simple.OrderExtends = new List<PendingOrderExtend> {order};
            }
            var tableStatusService = new TableStatusService();
            var tableStatus = tableStatusService.GetTableStatusByUid(conn, userId, tableStatusUid);
            if (tableStatus != null)
            {
                simple.TableStatuses = new List<TableStatus> {tableStatus};
            }
            return simple;
        }

        /// <summary>
        ///     GetOrderItemSimpleByPendingOrder
        /// </summary>
        /// <param name="conn">
        ///     {ISQLExecutor}
        ///     Used to execute SQL work with host.
        /// </param>
        /// <param name="userId">
        ///     {int}
        ///     userId
        /// </param>
        /// <param name="pendingOrderUid">
        ///     {long}
        ///     Pending order UID.
        /// </param>
        /// <param name="itemUids">
        ///     {IEnumerable[long]}
        ///     UIDs of order item.
        /// </param>
        /// <returns>
        ///     {ChangeTableStatusAndPendingOrderSimpleDto}
        /// </returns>
        public ChangeTableStatusAndPendingOrderSimpleDto GetOrderItemSimpleByPendingOrder(ISQLExecutor conn, int userId, long pendingOrderUid, IEnumerable<long> itemUids)
        {
            var simple = new ChangeTableStatusAndPendingOrderSimpleDto();
            PendingOrderService pendingOrderService = new PendingOrderService();
            var order = pendingOrderService.GetPendingOrderByUid(conn, userId, pendingOrderUid);
            if (order != null)
            {
                // Items are fetched only if the order exists. Item UIDs are not checked against
                // pendingOrderUid, so this returns whatever items those UIDs match.
                var items = pendingOrderService.GetOrderItemsByUids(conn, userId, itemUids);
                // Items are present, so IsUpdateSimple stays unset. Only the listed items are sent
                // as an incremental change.
                var simpleExtend = new PendingOrderExtend
                                   {
                                       Order = order,
                                       Items = items,
                                       IsIncUpdate = true
                                   };
                simple.OrderExtends = new List<PendingOrderExtend> { simpleExtend };
            }
            return simple;
        }

        /// <summary>
        ///     GetOrderPaymentSimpleByTableStatusUid
        /// </summary>
        /// <param name="conn">
        ///     {ISQLExecutor}
        ///     Used to execute SQL work with host.
        /// </param>
        /// <param name="userId">
        ///     {int}
        ///     userId
        /// </param>
        /// <param name="tableStatusUid">
        ///     {long}
        ///     UID of table status.
        /// </param>
        /// <returns>
        ///     {ChangeTableStatusAndPendingOrderSimpleDto}
        /// </returns>
        public ChangeTableStatusAndPendingOrderSimpleDto GetOrderPaymentSimpleByTableStatusUid(ISQLExecutor conn, int userId, long tableStatusUid)
        {
            var simple = new ChangeTableStatusAndPendingOrderSimpleDto();
            PendingOrderService pendingOrderService = new PendingOrderService();
            var pendingOrder = pendingOrderService.GetPendingOrderByTableStatusUid(conn, userId, tableStatusUid);
            if (pendingOrder != null)
            {
                // Payments are looked up by the order's own UID, which is known only after the
                // order has been found.
                var payments = pendingOrderService.GetOrderPaymemtsByPendingOrderUid(conn, userId, pendingOrder.Uid);
                var simpleExtend = new PendingOrderExtend
                                   {
                                       Order = pendingOrder,
                                       Payments = payments,
                                       IsIncUpdate = true
                                   };

                simple.OrderExtends = new List<PendingOrderExtend> {simpleExtend};
            }
            var tableStatusService = new TableStatusService();
            var tableStatus = tableStatusService.GetTableStatusByUid(conn, userId, tableStatusUid);
            if (tableStatus != null)
            {
                simple.TableStatuses = new List<TableStatus> {tableStatus};
            }
            return simple;
        }

        /// <summary>
        ///     GetOrderByOrderUid
        /// </summary>
        /// <param name="conn">
        ///     {ISQLExecutor}
        ///     Used to execute SQL work with host.
        /// </param>
        /// <param name="userId">
        ///     {int}
        ///     userId
        /// </param>
        /// <param name="orderUid">
        ///     {long}
        ///     UID of pending order.
        /// </param>
        /// <param name="isLoadAll">
        ///     {bool}
        ///     Whether to load the whole pending order.
        /// </param>
        /// <returns>
        ///     {ChangeTableStatusAndPendingOrderSimpleDto}
        /// </returns>
        public ChangeTableStatusAndPendingOrderSimpleDto GetOrderByOrderUid(ISQLExecutor conn, int userId, long orderUid, bool isLoadAll)
        {
            var simple = new ChangeTableStatusAndPendingOrderSimpleDto();
            PendingOrderService pendingOrderService = new PendingOrderService();
            // isLoadAll chooses a full order from GetOrder, or the order header only, flagged as a
            // simple incremental update.
            if (isLoadAll)
            {
                var order = pendingOrderService.GetOrder(conn, userId, orderUid);
                if (order != null)
                {
                    simple.OrderExtends = new List<PendingOrderExtend> {order};
                }
            }
            else
            {
                var pendingOrder = pendingOrderService.GetPendingOrderByUid(conn, userId, orderUid);
                if (pendingOrder != null)
                {
                    var simpleExtend = new PendingOrderExtend
                                       {
                                           Order = pendingOrder,
                                           IsUpdateSimple = true,
                                           IsIncUpdate = true
                                       };
                    simple.OrderExtends = new List<PendingOrderExtend> { simpleExtend };
                }
            }
            return simple;
        }

        /// <summary>
        ///     AddOrderByOrderUid
        /// </summary>
        /// <param name="conn">
        ///     {ISQLExecutor}
        ///     Used to execute SQL work with host.
        /// </param>
        /// <param name="simple">
        ///     {ChangeTableStatusAndPendingOrderSimpleDto}
        ///     Pending order.
        /// </param>
        /// <param name="userId">
        ///     {int}
        ///     userId
        /// </param>
        /// <param name="orderUid">
        ///     {long}
        ///     UID of pending order.
        /// </param>
        /// <param name="isLoadAll">
        ///     {bool}
        ///     Whether to load the whole pending order.
        /// </param>
        public void AddOrderByOrderUid(ISQLExecutor conn, ChangeTableStatusAndPendingOrderSimpleDto simple, int userId, long orderUid, bool isLoadAll)
        {
            // Appends to the given DTO instead of creating one, so several orders can be collected
            // into one package.
            PendingOrderService pendingOrderService = new PendingOrderService();
            if (isLoadAll)
            {
                var order = pendingOrderService.GetOrder(conn, userId, orderUid);
                if (order != null)
                {
                    // OrderExtends must be null or a List<PendingOrderExtend>. Any other sequence,
                    // such as the Select results assigned elsewhere in this class, makes the cast
                    // below throw InvalidCastException.
                    if (simple.OrderExtends == null)
                    {
                        simple.OrderExtends = new List<PendingOrderExtend> { order };
                    }
                    else
                    {
                        ((List<PendingOrderExtend>)simple.OrderExtends).Add(order);
                    }
                }
            }
            else
            {
                var pendingOrder = pendingOrderService.GetPendingOrderByUid(conn, userId, orderUid);
                if (pendingOrder != null)
                {
                    var simpleExtend = new PendingOrderExtend
                    {
                        Order = pendingOrder,
                        IsUpdateSimple = true,
                        IsIncUpdate = true
                    };
                    // Same rule as above: an existing OrderExtends is appended to only if it is
                    // really a List.
                    if (simple.OrderExtends == null)
                    {
                        simple.OrderExtends = new List<PendingOrderExtend> { simpleExtend };
                    }
                    else
                    {
                        ((List<PendingOrderExtend>)simple.OrderExtends).Add(simpleExtend);
                    }
                }
            }
        }

        /// <summary>
        ///     GetOrderSimpleByTableStatusUids
        /// </summary>
        /// <param name="conn">
        ///     {ISQLExecutor}
        ///     Used to execute SQL work with host.
        /// </param>
        /// <param name="userId">
        ///     {int}
        ///     userId
        /// </param>
        /// <param name="tableStatusUids">
        ///     {IEnumerable[long]}
        ///     UIDs of table status
        /// </param>
        /// <returns>
        ///     {ChangeTableStatusAndPendingOrderSimpleDto}
        /// </returns>
        public ChangeTableStatusAndPendingOrderSimpleDto GetOrderSimpleByTableStatusUids(ISQLExecutor conn, int userId, IEnumerable<long> tableStatusUids)
        {
            var simple = new ChangeTableStatusAndPendingOrderSimpleDto();
            PendingOrderService pendingOrderService = new PendingOrderService();
            var pendingOrders = pendingOrderService.GetPendingOrderByTableStatusUids(conn, userId, tableStatusUids);
            // OrderExtends is given a lazy Select here, not a list. Each enumeration of it builds
            // new PendingOrderExtend objects, and AddOrderByOrderUid, AddOrders and
            // addOrderItemsByOrderUids cast OrderExtends to List when it is not null.
            simple.OrderExtends = pendingOrders.Select(i => new PendingOrderExtend
            {
                Order = i,
                IsUpdateSimple = true,
                IsIncUpdate = true
            });
            var tableStatusService = new TableStatusService();
            var tableStatuses = tableStatusService.GetTableStatusByUids(conn, userId, tableStatusUids);
            simple.TableStatuses = tableStatuses;
            return simple;
        }

        /// <summary>
        ///     GetOrderByTableStatusUids
        /// </summary>
        /// <param name="userId">
        ///     {int}
        ///     userId
        /// </param>
        /// <param name="tableStatusUids">
        ///     {IEnumerable[long]}
        ///     UIDs of table status
        /// </param>
        /// <returns>
        ///     {ChangeTableStatusAndPendingOrderSimpleDto}
        /// </returns>
        public ChangeTableStatusAndPendingOrderSimpleDto GetOrderByTableStatusUids(int userId, IEnumerable<long> tableStatusUids)
        {
            // The connection is opened here and disposed once the overload that takes a connection
            // returns.
            using (ConnectionWrapper conn = CreateHostConn(userId))
            {
                return GetOrderByTableStatusUids(conn, userId, tableStatusUids);
            }
        }
        /// <summary>
        ///     GetOrderByTableStatusUids
        /// </summary>
        /// <param name="conn">
        ///     {ISQLExecutor}
        ///     Used to execute SQL work with host.
        /// </param>
        /// <param name="userId">
        ///     {int}
        ///     userId
        /// </param>
        /// <param name="tableStatusUids">
        ///     {IEnumerable[long]}
        ///     UIDs of table status
        /// </param>
        /// <returns>
        ///     {ChangeTableStatusAndPendingOrderSimpleDto}
        /// </returns>
        public ChangeTableStatusAndPendingOrderSimpleDto GetOrderByTableStatusUids(ISQLExecutor conn, int userId, IEnumerable<long> tableStatusUids)
        {
            var simple = new ChangeTableStatusAndPendingOrderSimpleDto();
            PendingOrderService pendingOrderService = new PendingOrderService();
            // Whatever GetOrderExtendByTableStatusUids returns is stored as is. Later Add methods
            // require it to be a List.
            var orders = pendingOrderService.GetOrderExtendByTableStatusUids(conn, userId, tableStatusUids);
            simple.OrderExtends = orders;
            var tableStatusService = new TableStatusService();
            var tableStatuses = tableStatusService.GetTableStatusByUids(conn, userId, tableStatusUids);
            simple.TableStatuses = tableStatuses;
            return simple;
        }

        /// <summary>
        ///     GetOrderItemSimpleByPendingOrders
        /// </summary>
        /// <param name="conn">
        ///     {ISQLExecutor}
        ///     Used to execute SQL work with host.
        /// </param>
        /// <param name="userId">
        ///     {int}
        ///     userId
        /// </param>
        /// <param name="orderUids">
        ///     {IEnumerable[long]}
        ///     UIDs of order.
        /// </param>
        /// <param name="itemUids">
        ///     {IEnumerable[long]}
        ///     UIDs of item.
        /// </param>
        /// <returns>
        ///     {ChangeTableStatusAndPendingOrderSimpleDto}
        /// </returns>
        public ChangeTableStatusAndPendingOrderSimpleDto GetOrderItemSimpleByPendingOrders(ISQLExecutor conn, int userId, IEnumerable<long> orderUids, IEnumerable<long> itemUids)
        {
            var simple = new ChangeTableStatusAndPendingOrderSimpleDto();
            PendingOrderService pendingOrderService = new PendingOrderService();
            var orders = pendingOrderService.GetPendingOrderByUids(conn, userId, orderUids);
            var allItems = pendingOrderService.GetOrderItemsByUids(conn, userId, itemUids);
            // Groups the fetched items by their owning order in one pass, so each order below is
            // matched by a dictionary lookup instead of a scan of allItems. For example, items of
            // orders 7, 7 and 9 give {7: [a, b], 9: [c]}.
            var orderItemDict = new Dictionary<long, List<PendingOrderItem>>();
            foreach(var i in allItems)
            {
                List<PendingOrderItem> entries;
                // The first item seen for an order creates its list. Later items of the same order
                // are appended to that same list, in the order GetOrderItemsByUids returned them.
                if (!orderItemDict.TryGetValue(i.PendingOrderUid, out entries))
                {
                    entries = new List<PendingOrderItem>();
                    orderItemDict[i.PendingOrderUid] = entries;
                }
                entries.Add(i);
            }
            // The Select is deferred, so orderItemDict is read when OrderExtends is enumerated,
            // not here. Each enumeration yields fresh PendingOrderExtend instances.
            simple.OrderExtends = orders.Select(i =>
                                                {
                                                    List<PendingOrderItem> items;
                                                    // When an order has none of the requested items,
                                                    // TryGetValue leaves items null. That order's extend
                                                    // then carries Items = null rather than an empty
                                                    // list.
                                                    orderItemDict.TryGetValue(i.Uid, out items);
                                                    return new PendingOrderExtend
                                                           {
                                                               Order = i,
                                                               Items = items,
                                                               IsIncUpdate = true
                                                           };
                                                });
            return simple;
        }

        /// <summary>
        ///     GetOrderSimpleByPendingOrderUids
        /// </summary>
        /// <param name="conn">
        ///     {ISQLExecutor}
        ///     Used to execute SQL work with host.
        /// </param>
        /// <param name="userId">
        ///     {int}
        ///     userId
        /// </param>
        /// <param name="pendingOrderUids">
        ///     {IEnumerable[long]}
        ///     UIDs of pending order.
        /// </param>
        /// <returns>
        ///     {ChangeTableStatusAndPendingOrderSimpleDto}
        /// </returns>
        public ChangeTableStatusAndPendingOrderSimpleDto GetOrderSimpleByPendingOrderUids(ISQLExecutor conn, int userId, IEnumerable<long> pendingOrderUids)
        {
            var simple = new ChangeTableStatusAndPendingOrderSimpleDto();
            PendingOrderService pendingOrderService = new PendingOrderService();
            var pendingOrders = pendingOrderService.GetPendingOrderByUids(conn, userId, pendingOrderUids);
            // Like line 367, this is a deferred Select over pendingOrders, so OrderExtends is not
            // a List here.
            simple.OrderExtends = pendingOrders.Select(i => new PendingOrderExtend
                                                           {
                                                               Order = i,
                                                               IsUpdateSimple = true,
                                                               IsIncUpdate = true
                                                           });
            var tableStatusService = new TableStatusService();
            // Table statuses are looked up from the orders that were found, not from the requested
            // UIDs. A UID with no order adds no status. Two orders on one table pass that table's
            // UID twice. ToArray evaluates the projection once before the call.
            var tableStatuses = tableStatusService.GetTableStatusByUids(conn, userId, pendingOrders.Select(o => o.TableStatusUid).ToArray());
            simple.TableStatuses = tableStatuses;
            return simple;
        }

        /// <summary>
        ///     GetOrderSimpleByPendingOrderUid
        /// </summary>
        /// <param name="conn">
        ///     {ISQLExecutor}
        ///     Used to execute SQL work with host.
        /// </param>
        /// <param name="userId">
        ///     {int}
        ///     userId
        /// </param>
        /// <param name="pendingOrderUid">
        ///     {long}
        ///     UID of pending order.
        /// </param>
        /// <returns>
        ///     {ChangeTableStatusAndPendingOrderSimpleDto}
        /// </returns>
        public ChangeTableStatusAndPendingOrderSimpleDto GetOrderSimpleByPendingOrderUid(ISQLExecutor conn, int userId, long pendingOrderUid)
        {
            var simple = new ChangeTableStatusAndPendingOrderSimpleDto();
            PendingOrderService pendingOrderService = new PendingOrderService();
            var pendingOrder = pendingOrderService.GetPendingOrderByUid(conn, userId, pendingOrderUid);
            // Unlike the other single-order methods, this always returns one extend, even when no
            // order was found. In that case Order is null.
            var simpleExtend = new PendingOrderExtend
            {
                                       Order = pendingOrder,
                                       IsUpdateSimple = true,
                                       IsIncUpdate = true
                                   };
            simple.OrderExtends = new List<PendingOrderExtend> { simpleExtend };
            return simple;
        }

        /// <summary>
        ///     GetStatusByTableStatusUids
        ///     Used to get the Pending order table status with lack for database updates, according to the table status UID.
        /// </summary>
        /// <param name="conn">
        ///     {ISQLExecutor}
        ///     Used to execute SQL work with host.
        /// </param>
        /// <param name="userId">
        ///     {int}
        ///     userId
        /// </param>
        /// <param name="tableStatusUids">
        ///     {IEnumerable[long]}
        ///     tableStatusUids
        /// </param>
        /// <returns>
        ///     {ChangeTableStatusAndPendingOrderSimpleDto}
        /// </returns>
        public ChangeTableStatusAndPendingOrderSimpleDto GetStatusByTableStatusUids(ISQLExecutor conn, int userId, IEnumerable<long> tableStatusUids)
        {
            var simple = new ChangeTableStatusAndPendingOrderSimpleDto();
            var tableStatusService = new TableStatusService();
            // Only statuses are filled in. OrderExtends stays null.
            var tableStatus = tableStatusService.GetTableStatusByUids(conn, userId, tableStatusUids);
            simple.TableStatuses = tableStatus;
            return simple;
        }

        /// <summary>
        ///     GetStatusByTableStatusGroupUid
        ///     Used to get the Pending order table status with lack for database updates, according to the table group status UID.
        /// </summary>
        /// <param name="conn">
        ///     {ISQLExecutor}
        ///     Used to execute SQL work with host.
        /// </param>
        /// <param name="userId">
        ///     {int}
        ///     userId
        /// </param>
        /// <param name="tableStatusGroupUid">
        ///     {long}
        ///     tableStatusGroupUid
        /// </param>
        /// <returns>
        ///     {ChangeTableStatusAndPendingOrderSimpleDto}
        /// </returns>
        public ChangeTableStatusAndPendingOrderSimpleDto GetStatusByTableStatusGroupUid(ISQLExecutor conn, int userId, long tableStatusGroupUid)
        {
            var simple = new ChangeTableStatusAndPendingOrderSimpleDto();
            var tableStatusService = new TableStatusService();
            // Statuses are selected by group UID, so one call can return many tables.
            var tableStatus = tableStatusService.GetTableStatusByGroupUid(conn, userId, tableStatusGroupUid);
            simple.TableStatuses = tableStatus;
            return simple;
        }

        /// <summary>
        ///     AddTableStatus
        /// </summary>
        /// <param name="conn">
        ///     {ISQLExecutor}
        ///     Used to execute SQL work with host.
        /// </param>
        /// <param name="simpleDto">
        ///     {ChangeTableStatusAndPendingOrderSimpleDto}
        ///     SimpleDto.
        /// </param>
        /// <param name="userId">
        ///     {int}
        ///     userId
        /// </param>
        /// <param name="tableStatusUid">
        ///     {long}
        ///     tableStatusUid
        /// </param>
        public void AddTableStatus(ISQLExecutor conn, ChangeTableStatusAndPendingOrderSimpleDto simpleDto, int userId, long tableStatusUid)
        {
            TableStatusService tableStatusService = new TableStatusService();
            var model = tableStatusService.GetTableStatusByUid(conn, userId, tableStatusUid);
            if (model != null)
            {
                // An existing TableStatuses must be a List<TableStatus> for the cast below to
                // succeed. Duplicates are not checked, so adding the same UID twice adds the
                // status twice.
                if (simpleDto.TableStatuses != null)
                {
                    ((List<TableStatus>)simpleDto.TableStatuses).Add(model);
                }
                else
                {
                    simpleDto.TableStatuses = new List<TableStatus> { model };
                }
            }
        }

        /// <summary>
        ///     AddTableStatuses
        /// </summary>
        /// <param name="conn">
        ///     {ISQLExecutor}
        ///     Used to execute SQL work with host.
        /// </param>
        /// <param name="simpleDto">
        ///     {ChangeTableStatusAndPendingOrderSimpleDto}
        ///     SimpleDto.
        /// </param>
        /// <param name="userId">
        ///     {int}
        ///     userId
        /// </param>
        /// <param name="tableStatusUids">
        ///     {List[long]}
        ///     tableStatusUids
        /// </param>
        public void AddTableStatuses(ISQLExecutor conn, ChangeTableStatusAndPendingOrderSimpleDto simpleDto, int userId, List<long> tableStatusUids)
        {
            // A null or empty UID list leaves the DTO unchanged and makes no database call.
            if (tableStatusUids == null || !tableStatusUids.Any())
            {
                //do nothing
            }
            else
            {
                TableStatusService tableStatusService = new TableStatusService();
                var model = tableStatusService.GetTableStatusByUids(conn, userId, tableStatusUids);
                // When TableStatuses is empty, the returned collection is stored as is. A later
                // Add or AddRange on this DTO casts it to List, so that works only when
                // GetTableStatusByUids returns a List.
                if (simpleDto.TableStatuses == null)
                {
                    simpleDto.TableStatuses = model;
                }
                else
                {
                    ((List<TableStatus>)simpleDto.TableStatuses).AddRange(model);
                }
            }
        }

        /// <summary>
        ///     AddOrders
        /// </summary>
        /// <param name="conn">
        ///     {ISQLExecutor}
        ///     Used to execute SQL work with host.
        /// </param>
        /// <param name="simpleDto">
        ///     {ChangeTableStatusAndPendingOrderSimpleDto}
        ///     SimpleDto.
        /// </param>
        /// <param name="userId">
        ///     {int}
        ///     userId
        /// </param>
        /// <param name="orderUids">
        ///     {List[long]}
        ///     orderUids
        /// </param>
        public void AddOrders(ISQLExecutor conn, ChangeTableStatusAndPendingOrderSimpleDto simpleDto, int userId, List<long> orderUids)
        {
            // A null or empty UID list leaves the DTO unchanged and makes no database call.
            if (orderUids == null || !orderUids.Any())
            {
                //do nothing
            }
            else
            {
                PendingOrderService pendingOrderService = new PendingOrderService();
                var model = pendingOrderService.GetPendingOrderByUids(conn, userId, orderUids);
                var pendingOrderExtends = model.Select(i => new PendingOrderExtend
                                                            {
                                                                Order = i,
                                                                IsUpdateSimple = true,
                                                                IsIncUpdate = true
                                                            }).ToList();
                // ToList above materializes the extends so that the stored collection can be cast
                // to List and appended to later.
                if (simpleDto.OrderExtends == null)
                {
                    simpleDto.OrderExtends = pendingOrderExtends;
                }
                else
                {
                    ((List<PendingOrderExtend>)simpleDto.OrderExtends).AddRange(pendingOrderExtends);
                }
            }
        }

        /// <summary>
        ///     AddOrderCoupons
        /// </summary>
        /// <param name="conn">
        ///     {ISQLExecutor}
        ///     Used to execute SQL work with host.
        /// </param>
        /// <param name="simpleDto">
        ///     {ChangeTableStatusAndPendingOrderSimpleDto}
        ///     SimpleDto.
        /// </param>
        /// <param name="userId">
        ///     {int}
        ///     userId
        /// </param>
        /// <param name="orderUids">
        ///     {List[long]}
        ///     orderUids
        /// </param>
        public void AddOrderCoupons(ISQLExecutor conn, ChangeTableStatusAndPendingOrderSimpleDto simpleDto, int userId, List<long> orderUids)
        {
            // A null or empty UID list leaves the DTO unchanged and makes no database call.
            if (orderUids == null || !orderUids.Any())
            {
                //do nothing
            }
            else
            {
                PendingOrderCouponCostService pendingOrderCouponCostService = new PendingOrderCouponCostService();
                var model = pendingOrderCouponCostService.GetByPendingOrders(conn, userId, orderUids);
                // The returned collection is stored directly. Later calls cast it to
                // List<PendingOrderCouponCost>, so that cast holds only if GetByPendingOrders
                // returns a List.
                if (simpleDto.CouponCosts == null)
                {
                    simpleDto.CouponCosts = model;
                }
                else
                {
                    ((List<PendingOrderCouponCost>)simpleDto.CouponCosts).AddRange(model);
                }
            }
        }

        /// <summary>
        ///     AddStatusPaymentsByStatusUids
        /// </summary>
        /// <param name="conn">
        ///     {ISQLExecutor}
        ///     Used to execute SQL work with host.
        /// </param>
        /// <param name="simpleDto">
        ///     {ChangeTableStatusAndPendingOrderSimpleDto}
        ///     SimpleDto.
        /// </param>
        /// <param name="userId">
        ///     {int}
        ///     userId
        /// </param>
        /// <param name="statusUids">
        ///     {List[long]}
        ///     statusUids
        /// </param>
        public void AddStatusPaymentsByStatusUids(ISQLExecutor conn, ChangeTableStatusAndPendingOrderSimpleDto simpleDto, int userId, List<long> statusUids)
        {
            // A null or empty UID list leaves the DTO unchanged and makes no database call.
            if (statusUids == null || !statusUids.Any())
            {
                //do nothing
            }
            else
            {
                PendingOrderService pendingOrderService = new PendingOrderService();
                var model = pendingOrderService.GetOrderPaymemtsByStatusUids(conn, userId, statusUids);
                // Same storage rule as for coupon costs: later appends cast StatusPayments to
                // List<PendingOrderPayment>.
                if (simpleDto.StatusPayments == null)
                {
                    simpleDto.StatusPayments = model;
                }
                else
                {
                    ((List<PendingOrderPayment>)simpleDto.StatusPayments).AddRange(model);
                }
            }
        }

        /// <summary>
        ///     AddOrderByTableStatusUid
        /// </summary>
        /// <param name="conn">
        ///     {ISQLExecutor}
        ///     Used to execute SQL work with host.
        /// </param>
        /// <param name="simple">
        ///     {ChangeTableStatusAndPendingOrderSimpleDto}
        ///     Simple data.
        /// </param>
        /// <param name="userId">
        ///     {int}
        ///     userId
        /// </param>
        /// <param name="tableStatusUid">
        ///     {long}
        ///     tableStatusUid
        /// </param>
        public void addOrderByTableStatusUid(ISQLExecutor conn, ChangeTableStatusAndPendingOrderSimpleDto simple, int userId, long tableStatusUid)
        {
            PendingOrderService pendingOrderService = new PendingOrderService();
            // This adds to the given DTO both the full order and the table status. Each part is
            // skipped on its own when it is not found.
            var order = pendingOrderService.GetOrderExtendByTableStatusUid(conn, userId, tableStatusUid);
            if (order != null)
            {
                if (simple.OrderExtends == null)
                {
                    simple.OrderExtends = new List<PendingOrderExtend> { order };
                }
                else
                {
                    ((List<PendingOrderExtend>)simple.OrderExtends).Add(order);
                }
            }
            TableStatusService tableStatusService = new TableStatusService();
            var tableStatus = tableStatusService.GetTableStatusByUid(conn, userId, tableStatusUid);
            if (tableStatus != null)
            {
                // An existing TableStatuses must be a List<TableStatus>. Duplicates are not
                // removed.
                if (simple.TableStatuses == null)
                {
                    simple.TableStatuses = new List<TableStatus> { tableStatus };
                }
                else
                {
                    ((List<TableStatus>)simple.TableStatuses).Add(tableStatus);
                }
            }
        }

        /// <summary>
        ///     addOrderItemsByOrderUids
        /// </summary>
        /// <param name="conn">
        ///     {ISQLExecutor}
        ///     Used to execute SQL work with host.
        /// </param>
        /// <param name="simple">
        ///     {ChangeTableStatusAndPendingOrderSimpleDto}
        ///     Simple data.
        /// </param>
        /// <param name="userId">
        ///     {int}
        ///     userId
        /// </param>
        public void addOrderItemsByOrderUids(ISQLExecutor conn, ChangeTableStatusAndPendingOrderSimpleDto simple, int userId)
        {
            // With no orders there are no UIDs to query, so the method returns before creating the
            // service or touching the database.
            if (simple.OrderExtends == null || !simple.OrderExtends.Any())
            {
                //do nothing
                return ;
            }
            // orderUids is a deferred projection over OrderExtends. It assumes every extend has a
            // non-null Order, otherwise i.Order.Uid throws.
            var orderUids = simple.OrderExtends.Select(i => i.Order.Uid);
            PendingOrderService pendingOrderService = new PendingOrderService();
            // All items for every order are fetched in one query and then split per order below,
            // instead of querying once per order.
            var items = pendingOrderService.GetOrderItemsByPendingOrderUids(conn, userId, orderUids);
            // Items is set on the objects this enumeration yields. The assignment only lasts when
            // OrderExtends is a stored collection; a deferred Select would rebuild its objects on
            // the next enumeration.
            foreach (PendingOrderExtend orderExtend in simple.OrderExtends)
            {
                // Each order receives a new list of its own items, possibly empty, replacing any
                // Items it already had.
                orderExtend.Items = items.Where(o => o.PendingOrderUid == orderExtend.Order.Uid).ToList();
            }
        }
    }
}
