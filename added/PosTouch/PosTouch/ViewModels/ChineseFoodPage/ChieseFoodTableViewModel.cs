using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// One tile of the restaurant floor (ChineseFoodSpaceManageViewModel): a table, with the table status
    /// (an order on it) when it is in use. The floor fills the amounts, dish state, service bells and lock while
    /// it builds the page; a table without a status is a free table that may show a booking.
    /// </summary>
    public class ChieseFoodTableViewModel : BaseWinFormViewModel<ChieseFoodTableViewModel>
    {
        private readonly ChineseFoodSpaceManageViewModel owner;
        private string name;
        private decimal totalAmount;
        private decimal unpaidAmount;
        private DishesStatus dishesStatus;
        private int serviceBellCount;
        private bool isLocked;
        private AppointmentTableStatus appointmentTableStatus;
        private readonly TableDisplayContent tableDisplayContent = new TableDisplayContent();

        public ChieseFoodTableViewModel(RestaurantTable table, ChineseFoodSpaceManageViewModel owner)
            : this(table, owner, null)
        {
        }

        public ChieseFoodTableViewModel(RestaurantTable table, ChineseFoodSpaceManageViewModel owner, TableStatus status)
        {
            this.owner = owner;
            CurrentTable = table;
            Status = status;
            name = table?.Name;
        }

        /// <summary>
        /// The table of the tile (a copy when several tiles show one table, so each can carry its suffix).
        /// </summary>
        public RestaurantTable CurrentTable { get; private set; }

        /// <summary>
        /// The table's status (its order); null on a free table.
        /// </summary>
        public TableStatus Status { get; private set; }

        public ChineseFoodSpaceManageViewModel Owner
        {
            get { return owner; }
        }

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                NotifyPropertyChanged(o => o.Name);
            }
        }

        public TableInStatus TableInStatus
        {
            get { return Status?.Status ?? TableInStatus.Normal; }
        }

        /// <summary>
        /// The paid orders of the table's group (an order paid apart while the table stays open).
        /// </summary>
        public IEnumerable<PaidTableStatus> PaidTableStatuses { get; set; }

        public decimal TotalAmount
        {
            get { return totalAmount; }
            set
            {
                totalAmount = value;
                NotifyPropertyChanged(o => o.TotalAmount);
            }
        }

        public decimal UnpaidAmount
        {
            get { return unpaidAmount; }
            set
            {
                unpaidAmount = value;
                NotifyPropertyChanged(o => o.UnpaidAmount);
            }
        }

        public DishesStatus DishesStatus
        {
            get { return dishesStatus; }
            set
            {
                dishesStatus = value;
                NotifyPropertyChanged(o => o.DishesStatus);
            }
        }

        public int ServiceBellCount
        {
            get { return serviceBellCount; }
            set
            {
                serviceBellCount = value;
                NotifyPropertyChanged(o => o.ServiceBellCount);
            }
        }

        /// <summary>
        /// Another till holds the table (its order is being edited there).
        /// </summary>
        public bool IsLocked
        {
            get { return isLocked; }
        }

        /// <summary>
        /// The booking a free table shows (the nearest one of the day), or null.
        /// </summary>
        public AppointmentTableStatus AppointmentTableStatus
        {
            get { return appointmentTableStatus; }
            set
            {
                appointmentTableStatus = value;
                NotifyPropertyChanged(o => o.AppointmentTableStatus);
            }
        }

        /// <summary>
        /// The texts the tile shows under the table name (chosen in the table display setting).
        /// </summary>
        public TableDisplayContent TableDisplayContent
        {
            get { return tableDisplayContent; }
        }

        public void SetServeOfFoodCountInfo(string serveOfFoodCountInfo)
        {
            tableDisplayContent.ServeOfFoodCountInfo = serveOfFoodCountInfo;
            NotifyPropertyChanged(o => o.TableDisplayContent);
        }

        /// <summary>
        /// Opens the table's status in the order screen (OrderWindowManager: the order window over
        /// ChineseFoodOrderViewModel, the platform coupon scan first when isCouponInput). windowState and
        /// isShowTableRemarkReminderOnOpen are not used by it (the manager takes the floor's window state).
        /// </summary>
        public void DoOpenOrderDetails(System.Windows.WindowState windowState, bool isCouponInput, bool isShowTableRemarkReminderOnOpen)
        {
            if (Status == null)
            {
                return;
            }
            new OrderDetail.OrderWindowManager().ShowOrderDetailWindow(Status.Uid, isCouponInput);
        }

        public void SetLockState()
        {
            isLocked = true;
            tableDisplayContent.IsLock = true;
            NotifyPropertyChanged(o => o.IsLocked);
            NotifyPropertyChanged(o => o.TableDisplayContent);
        }
    }
}
