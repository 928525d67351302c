using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PosTouch.Views;

namespace PosTouch.ViewModels.Appointment.ChineseFood
{
    /// <summary>
    /// The table booking of the Chinese restaurant edition (AddAppointmentView, AddAppointmentView_Small,
    /// ChineseFoodAddAppointmentPage): the booking time, the areas (an "all" tab first, ChineseFoodAreaViewModel) with
    /// their tables, the guest, the guests' count, an optional deposit and a remark. Confirming sends the booking to
    /// the server (IAppointmentServices.EditAppomient, as the booking module does) and records each booked table in
    /// the till's table bookings (IAppointmentTableStatusRepository), which the restaurant floor shows.
    /// </summary>
    public class AddAppointmentViewModel : BaseWinFormViewModel<AddAppointmentViewModel>
    {
        /// <summary>A table counts as booked at a time when one of its open bookings lies within this span of it.</summary>
        private static readonly TimeSpan BookedSpan = TimeSpan.FromHours(2);

        private readonly List<RestaurantTable> allTables;
        private DateTime appointmentTime;
        private ChineseFoodAreaViewModel selectedArea;
        private string customerTel;
        private string customerName;
        private string peopleCount;
        private bool isDeposit;
        private string deposit;
        private string remark;
        private ObservableCollection<AppointmentTableItemViewModel> tables;

        public AddAppointmentViewModel()
            : this(DateTime.Now)
        {
        }

        public AddAppointmentViewModel(DateTime appointmentTime)
        {
            allTables = (ObjectsContainer.GetObject<IRestaurantTableRepository>().GetRanges(0) ?? Enumerable.Empty<RestaurantTable>()).ToList();
            TableItems = allTables.Select(o => new AppointmentTableItemViewModel(o, this)).ToList();
            var areas = new List<ChineseFoodAreaViewModel> { new ChineseFoodAreaViewModel("全部".Localize(), this, true) };
            foreach (var area in ObjectsContainer.GetObject<IRestaurantAreaRepsoitory>().GetRangesBySortNo(0) ?? Enumerable.Empty<RestaurantArea>())
            {
                areas.Add(new ChineseFoodAreaViewModel(area, this));
            }
            Areas = new ObservableCollection<ChineseFoodAreaViewModel>(areas);
            selectedArea = Areas[0];
            ReloadData(appointmentTime);
        }

        public ObservableCollection<ChineseFoodAreaViewModel> Areas { get; private set; }

        /// <summary>Every switched-on dining table of the store, each once.</summary>
        public List<AppointmentTableItemViewModel> TableItems { get; private set; }

        /// <summary>The tables of the selected area.</summary>
        public ObservableCollection<AppointmentTableItemViewModel> Tables
        {
            get { return tables; }
            private set { tables = value; NotifyPropertyChanged(o => o.Tables); }
        }

        public DateTime AppointmentTime
        {
            get { return appointmentTime; }
            private set { appointmentTime = value; NotifyPropertyChanged(o => o.AppointmentTime); }
        }

        /// <summary>The booked tables' names (the "booked tables" box; empty: no table chosen).</summary>
        public string OrderTableCount
        {
            get { return string.Join(",", SelectedTables.Select(o => o.Name)); }
        }

        public IEnumerable<AppointmentTableItemViewModel> SelectedTables
        {
            get { return TableItems.Where(o => o.IsSelected); }
        }

        public string CustomerTel
        {
            get { return customerTel; }
            set { customerTel = value; NotifyPropertyChanged(o => o.CustomerTel); }
        }

        public string CustomerName
        {
            get { return customerName; }
            set { customerName = value; NotifyPropertyChanged(o => o.CustomerName); }
        }

        public string PeopleCount
        {
            get { return peopleCount; }
            set { peopleCount = value; NotifyPropertyChanged(o => o.PeopleCount); }
        }

        public bool IsDeposit
        {
            get { return isDeposit; }
            set { isDeposit = value; NotifyPropertyChanged(o => o.IsDeposit); }
        }

        public string Deposit
        {
            get { return deposit; }
            set { deposit = value; NotifyPropertyChanged(o => o.Deposit); }
        }

        public string Remark
        {
            get { return remark; }
            set { remark = value; NotifyPropertyChanged(o => o.Remark); }
        }

        /// <summary>True while an attachment is being uploaded (this booking takes none, so never).</summary>
        public bool IsUploading { get; private set; }

        /// <summary>
        /// The booking's time changed: the tables booked around that time are marked again and each area's count
        /// of booked tables is recounted.
        /// </summary>
        public void ReloadData(DateTime time)
        {
            AppointmentTime = time;
            var bookings = ObjectsContainer.GetObject<IAppointmentTableStatusRepository>().GetAll() ?? new List<AppointmentTableStatus>();
            var bookedTableUids = new HashSet<long>(bookings
                .Where(o => !o.IsCompleted && (o.AppointmentTime - time).Duration() < BookedSpan)
                .Select(o => o.TableUid));
            foreach (var table in TableItems)
            {
                table.IsBooked = bookedTableUids.Contains(table.Table.UId);
            }
            foreach (var area in Areas)
            {
                area.BookedTableCount = TablesOf(area).Count(o => o.IsBooked);
            }
            RefreshArea(selectedArea);
        }

        /// <summary>Shows the tables of the area (the "all" tab: every table).</summary>
        public void RefreshArea(ChineseFoodAreaViewModel area)
        {
            if (area == null)
            {
                return;
            }
            selectedArea = area;
            foreach (var item in Areas)
            {
                item.IsSelected = item == area;
            }
            Tables = new ObservableCollection<AppointmentTableItemViewModel>(TablesOf(area));
        }

        /// <summary>A table was chosen or released: the counts and the booked tables' names follow.</summary>
        internal void OnTableSelectionChanged()
        {
            foreach (var area in Areas)
            {
                area.SelectedTableCount = TablesOf(area).Count(o => o.IsSelected);
            }
            NotifyPropertyChanged(o => o.OrderTableCount);
        }

        /// <summary>
        /// The booked dishes that the chosen tables do not serve. The booking takes no dishes here (the booking cart
        /// is not part of this screen), so none is refused.
        /// </summary>
        public List<string> VerifyProductForRestaurantTable()
        {
            return new List<string>();
        }

        public IViewCommand OprateAppointmentCommand
        {
            get { return new ActionCommand(o => Save()); }
        }

        public IViewCommand CancelCommand
        {
            get
            {
                return new ActionCommand(o =>
                {
                    if (CurrentPage != null)
                    {
                        CurrentPage.PageDialogResult = System.Windows.Forms.DialogResult.Cancel;
                    }
                });
            }
        }

        /// <summary>
        /// Sends the booking to the server and records the booked tables; closes the page with OK.
        /// </summary>
        public bool Save()
        {
            var selected = SelectedTables.ToList();
            if (selected.Count == 0)
            {
                AppMessageBox.Show("请选择预订桌台！".Localize());
                return false;
            }
            int people = 0;
            if (!string.IsNullOrEmpty(PeopleCount) && !int.TryParse(PeopleCount, out people))
            {
                AppMessageBox.Show("请填写正确的预订人数!".Localize());
                return false;
            }
            decimal depositAmount = 0m;
            if (IsDeposit && (!decimal.TryParse(Deposit, out depositAmount) || depositAmount <= 0m))
            {
                AppMessageBox.Show("定金金额必须大于0！".Localize());
                return false;
            }
            var model = new AppointmentModel
            {
                beginDateTime = AppointmentTime,
                customerName = CustomerName,
                customerTel = CustomerTel,
                remarks = Remark,
                status = 0,
                cashierUid = SecurityContext.Cashier?.UId,
                markNumber = OrderTableCount,
            };
            if (IsDeposit)
            {
                model.prepayAount = depositAmount;
            }
            string msg;
            if (!ObjectsContainer.GetObject<IAppointmentServices>().EditAppomient(model, true, out msg))
            {
                AppMessageBox.Show(string.IsNullOrEmpty(msg) ? "预订失败".Localize() : msg);
                return false;
            }
            var repository = ObjectsContainer.GetObject<IAppointmentTableStatusRepository>();
            foreach (var table in selected)
            {
                repository.AddTableStatus(new AppointmentTableStatus
                {
                    TableUid = table.Table.UId,
                    AppointmentUid = model.uid ?? 0,
                    AppointmentTime = AppointmentTime,
                    IsCompleted = false,
                    PeopleCount = people,
                    CustomerName = CustomerName,
                    CustomerTel = CustomerTel,
                });
            }
            if (CurrentPage != null)
            {
                CurrentPage.PageDialogResult = System.Windows.Forms.DialogResult.OK;
            }
            return true;
        }

        private IEnumerable<AppointmentTableItemViewModel> TablesOf(ChineseFoodAreaViewModel area)
        {
            if (area?.CurrentArea == null)
            {
                return TableItems;
            }
            return TableItems.Where(o => o.Table.RestaurantAreaUId == area.CurrentArea.UId);
        }
    }

    /// <summary>
    /// One table of the booking: chosen or not, and whether it is already booked around the booking's time.
    /// </summary>
    public class AppointmentTableItemViewModel : BaseWinFormViewModel<AppointmentTableItemViewModel>
    {
        private readonly AddAppointmentViewModel owner;
        private bool isSelected;
        private bool isBooked;

        public AppointmentTableItemViewModel(RestaurantTable table, AddAppointmentViewModel owner)
        {
            Table = table;
            this.owner = owner;
        }

        public RestaurantTable Table { get; private set; }

        public string Name
        {
            get { return Table.Name; }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                NotifyPropertyChanged(o => o.IsSelected);
                owner.OnTableSelectionChanged();
            }
        }

        public bool IsBooked
        {
            get { return isBooked; }
            set { isBooked = value; NotifyPropertyChanged(o => o.IsBooked); }
        }

        public IViewCommand SelectCommand
        {
            get { return new ActionCommand(o => IsSelected = !IsSelected); }
        }
    }
}
