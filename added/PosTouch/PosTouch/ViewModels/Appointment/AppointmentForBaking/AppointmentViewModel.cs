using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;

namespace PosTouch.ViewModels.Appointment.AppointmentForBaking
{
    /// <summary>
    /// The cake-order list of the bakery edition (AppointmentListWindow): the orders of a date range and
    /// key words, read page by page from the appointment service, the store's printers handed to each
    /// order detail, and the drafts kept on the till (AppointmentTempViewModel). Held in no part; written
    /// from its callers (AppointmentListWindow, AppointmentTempItemViewModel).
    /// </summary>
    public class AppointmentViewModel : BaseWinFormViewModel<AppointmentViewModel>
    {
        private const int PageSize = 20;

        private DateTime appointmentBeginDate = DateTime.Today;
        private DateTime appointmentEndDate = DateTime.Today.AddDays(1).AddSeconds(-1);
        private string keyWords;
        private bool isShowSetting;
        private int currentPage;
        private int totalSize;

        public AppointmentViewModel()
        {
            Appointments = new ObservableCollection<AppointmentDetailViewModel>();
            var userPrinterRepository = ObjectsContainer.GetObject<IUserPrinterRepository>(false);
            UserPrinterList = new ObservableCollection<UserPrinter>(userPrinterRepository?.GetAll() ?? new List<UserPrinter>());
        }

        /// <summary>Kind of orders the window was opened for: 1 the store's own, 2 cross-store pickup (set from the window's tag).</summary>
        public int StoreOrderType { get; set; } = 1;

        public ObservableCollection<UserPrinter> UserPrinterList { get; private set; }

        public ObservableCollection<AppointmentDetailViewModel> Appointments { get; private set; }

        public AppointmentTempViewModel AppointmentTempViewModel { get; private set; }

        public DateTime AppointmentBeginDate
        {
            get { return appointmentBeginDate; }
            set
            {
                appointmentBeginDate = value;
                NotifyPropertyChanged(o => o.AppointmentBeginDate);
            }
        }

        public DateTime AppointmentEndDate
        {
            get { return appointmentEndDate; }
            set
            {
                appointmentEndDate = value;
                NotifyPropertyChanged(o => o.AppointmentEndDate);
            }
        }

        public string KeyWords
        {
            get { return keyWords; }
            set
            {
                keyWords = value;
                NotifyPropertyChanged(o => o.KeyWords);
            }
        }

        /// <summary>Whether the column settings of the list are shown.</summary>
        public bool IsShowSetting
        {
            get { return isShowSetting; }
            set
            {
                isShowSetting = value;
                NotifyPropertyChanged(o => o.IsShowSetting);
            }
        }

        public void ShowSetting()
        {
            IsShowSetting = true;
        }

        public void CloseSetting()
        {
            IsShowSetting = false;
        }

        /// <summary>Lists the orders anew from the first page.</summary>
        public void Search()
        {
            currentPage = 0;
            totalSize = 0;
            Appointments.Clear();
            if (string.IsNullOrWhiteSpace(KeyWords))
            {
                QueryAppointmentByPage();
                return;
            }

            // Key words (name, phone, order number) are searched in one call, not paged.
            string msg;
            var result = ObjectsContainer.GetObject<IAppointmentServices>().QueryAppointment(AppointmentBeginDate, AppointmentEndDate, KeyWords.Trim(), out msg);
            if (result == null)
            {
                if (!string.IsNullOrEmpty(msg))
                    AppMessageBox.Show(msg);
                return;
            }

            currentPage = 1;
            totalSize = result.Count;
            foreach (var model in result)
            {
                Appointments.Add(AppointmentDetailViewModel.FromModel(this, model));
            }
        }

        /// <summary>Appends the next page of orders; does nothing once all of them are listed.</summary>
        public void QueryAppointmentByPage()
        {
            if (currentPage > 0 && Appointments.Count >= totalSize)
                return;

            var request = new QueryAppointmentRequestModel(SecurityContext.Account)
            {
                condition = new AppointmentModel
                {
                    beginDateTime = AppointmentBeginDate,
                    endDateTime = AppointmentEndDate,
                },
                currentPage = currentPage + 1,
                pageSize = PageSize,
            };
            string msg;
            int total;
            var result = ObjectsContainer.GetObject<IAppointmentServices>().QueryAppointmentByPage(request, out total, out msg);
            if (result == null)
            {
                if (!string.IsNullOrEmpty(msg))
                    AppMessageBox.Show(msg);
                return;
            }

            currentPage++;
            totalSize = total;
            foreach (var model in result)
            {
                Appointments.Add(AppointmentDetailViewModel.FromModel(this, model));
            }
        }

        /// <summary>Loads the drafts kept on the till; false (with a message) when there are none.</summary>
        public bool OpenAppointmentTemp()
        {
            var tempViewModel = new AppointmentTempViewModel(this);
            tempViewModel.LoadData();
            if (tempViewModel.TempAppointmentList == null || !tempViewModel.TempAppointmentList.Any())
            {
                AppMessageBox.Show("暂无暂存的预订单".Localize());
                return false;
            }

            AppointmentTempViewModel = tempViewModel;
            return true;
        }

        /// <summary>Opens an order in its detail window.</summary>
        public void ShowAppointmentDetailWindow(AppointmentDetailViewModel model)
        {
            var detailWindow = new PosTouch.Views.ChildViews.Appointment.AppointmentForBaking.WPF.AppointmentDetailWindow();
            detailWindow.DataContext = model;
            PosTouch.Views.ChildViews.Appointment.AppointmentForBaking.WPF.AppointmentListWindowLauncher.ShowNonModal(detailWindow);
        }
    }
}
