/*
 * Seats a table booking. It works out which tables to use, opens each free table for the booking
 * through the host, and holds the booking's dishes as an order on the first table. It then marks
 * the booking as completed. BuildTableStatus and BuildTicket build the table state and the cart
 * that are sent, and every failure shows a message and returns false. The steps run in order with
 * no undo, so when a later table fails, the tables opened before it stay open and the booking is
 * not marked completed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;

namespace PosTouch.ViewModels.Appointment.ChineseFood
{
    /// <summary>
    /// Seating a table booking (the floor's booked-table row, AreaTableForAppointmentViewModel.DoPendingOrder).
    /// </summary>
    public partial class AppointmentViewModel
    {
        /// <summary>
        /// Seats the booking: each booked table (or the given table status alone) is opened for the booking when
        /// it is free (people, customer, remark, source = the booking), the booking's dishes are held on the
        /// first table, and the booked-table rows are marked done. False (with a message) when the booking or a
        /// table cannot be had, or the host refused.
        /// </summary>
        public bool DoPendingOrder(AppointmentModel appointment, TableStatus tableStatus)
        {
            // A booking without a uid is refused, because the completion call at the end needs
            // that uid.
            if (appointment == null || appointment.uid == null)
            {
                AppMessageBox.Show("未找到预订信息".Localize());
                return false;
            }
            var tableRepository = ObjectsContainer.GetObject<IRestaurantTableRepository>(false);
            var tableStatusRepository = ObjectsContainer.GetObject<ITableStatusRepository>(false);
            // A given table status limits the work to that one table. Otherwise the booked tables
            // are used with duplicates removed: booked rows for tables 7, 7 and 9 give the list
            // [7, 9]. A booking with no table rows gives an empty list, which is refused below.
            var tableUids = tableStatus != null
                ? new List<long> { tableStatus.TableUid }
                : appointment.appointmentTables?.Select(o => o.restauranttableId).Distinct().ToList() ?? new List<long>();
            if (tableRepository == null || tableStatusRepository == null || tableUids.Count == 0)
            {
                AppMessageBox.Show("预订未关联桌台".Localize());
                return false;
            }

            // Only the first table gets the party's head count and the dishes.
            var first = true;
            foreach (var tableUid in tableUids)
            {
                var table = tableRepository.GetRestaurantTableByUId(tableUid);
                if (table == null)
                {
                    AppMessageBox.Show("预订的桌台不存在".Localize());
                    return false;
                }
                // A given status is reused as the table's state. This only happens in the
                // single-table case.
                var status = tableStatus ?? tableStatusRepository.GetTableStatusByTableUid(tableUid);
                string msg;
                // A table is opened only when it has no state or its state is Normal. A table
                // already in use keeps its state, and the dishes go onto that state.
                if (status == null || status.Status == TableInStatus.Normal)
                {
                    status = BuildTableStatus(appointment, table, first);
                    // The order detail window is not opened here; the host's message is returned
                    // in msg.
                    if (!ClientActionManager.DoKaiTai(new KaiTaiRequestModel { Status = status.ToHostRecord(), IsOpenDetailWindow = false }, false, out msg))
                    {
                        AppMessageBox.Show(string.IsNullOrEmpty(msg) ? "开台失败".Localize() : msg);
                        return false;
                    }
                }
                // The dishes are held only once, on the first table, and only when the booking has
                // any.
                if (first && appointment.products != null && appointment.products.Count > 0)
                {
                    var ticket = BuildTicket(appointment, status);
                    var data = new PendingOrderRequestData
                    {
                        Ticket = ticket,
                        Customer = new Customer { UId = appointment.customerUid ?? 0L },
                        TableStatus = status,
                        PendingOrderUid = status.PendingOrderUid.GetValueOrDefault() > 0 ? status.PendingOrderUid.Value : UIdGenerator.CreateNew(),
                        Table = table,
                        TableInfo = table.Name
                    };
                    if (!ClientActionManager.DoPendingOrder(data, out msg))
                    {
                        AppMessageBox.Show(string.IsNullOrEmpty(msg) ? "挂单失败".Localize() : msg);
                        return false;
                    }
                }
                first = false;
            }
            // This runs only after every table succeeded. When the repository is not available,
            // the completion is skipped without a message.
            ObjectsContainer.GetObject<IAppointmentTableStatusRepository>(false)?.AppointmentCompleted(appointment.uid.Value);
            return true;
        }

        /// <summary>
        /// The new state's Uid and GroupUid are the same new id, so the table forms a group of its
        /// own. Example: a booking for 10 people on tables 7 and 9 gives table 7 a head count of 10
        /// and table 9 a head count of 0. Status is not set here, so it keeps the type's default.
        /// </summary>
        private static TableStatus BuildTableStatus(AppointmentModel appointment, RestaurantTable table, bool first)
        {
            var uid = UIdGenerator.CreateNew();
            var now = DateTime.Now;
            return new TableStatus
            {
                Uid = uid,
                GroupUid = uid,
                UserId = SecurityContext.Account.UserIdInt,
                RegionUid = table.RestaurantAreaUId,
                TableUid = table.UId,
                PeopleCount = first ? appointment.numberOfPeople ?? 0 : 0,
                CashierUid = Cashier.Current.UId,
                OpenTableCashierUid = Cashier.Current.UId,
                CustomerUid = appointment.customerUid ?? 0L,
                Remark = appointment.remarks,
                SourceType = PendingOrderSourceType.Appointment,
                SourceUid = appointment.uid ?? 0L,
                SourceNumber = appointment.appointmentNo,
                CreatedDateTime = now,
                UpdatedDateTime = now
            };
        }

        /// <summary>
        /// The booking's dishes as a cart: one line per booked product at its booked price and quantity.
        /// </summary>
        private static V_Ticket BuildTicket(AppointmentModel appointment, TableStatus status)
        {
            // The products are fetched by their uids given as strings. A booked line whose product
            // is not found still gets a line, with BelongProduct null and the name taken from the
            // booking line. Each line's subtotal is price times quantity: 2 × 38 gives 76. The
            // ticket's quantity and total are the sums over the lines.
            var products = ProductManager.GetProductByUIds(appointment.products.Select(o => o.productUid.ToString()).ToList()) ?? new List<Product>();
            var ticket = new V_Ticket
            {
                TableUId = status.TableUid,
                Peoples = status.PeopleCount,
                Remark = appointment.remarks,
                Items = new List<V_TicketItem>()
            };
            foreach (var item in appointment.products)
            {
                var product = products.FirstOrDefault(o => o.uId == item.productUid);
                ticket.Items.Add(new V_TicketItem
                {
                    ProductUId = item.productUid,
                    BelongProduct = product,
                    Name = item.ProductName ?? product?.name,
                    Quantity = item.quantity,
                    Price = item.sellPrice,
                    Subtotal = item.sellPrice * item.quantity,
                    Remark = item.remarks
                });
            }
            ticket.Quantity = ticket.Items.Sum(o => o.Quantity);
            ticket.TotalAmount = ticket.Items.Sum(o => o.Subtotal);
            return ticket;
        }
    }
}
