using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.AppointmentModule.ViewModels
{
    /// <summary>
    /// The booking page (AddAppointmentPage, AddAppointmentForGuiderPage): a new booking, or an
    /// existing one shown for search (IsSearch). Written from its pages, the booking list and the
    /// view controller: the customer comes from the customer selector (this is its action handler)
    /// or from the add-customer page; saving sends the booking through IAppointmentServices.
    /// </summary>
    public class AddAppointmentViewModel : Bindable, ICustomerSelectorActionHander
    {
        private readonly AppointmentModel appointment;
        private DateTime? appointmentTime;
        private DateTime? appointmentEndTime;
        private bool isSearch;
        private bool isSearchCustomer;
        private string remark;
        private string customerNumber;
        private Customer currentCustomer;
        private long guiderUid;
        private long? appointmentPlanUid;
        private string appointmentNo;

        /// <summary>
        /// appointment: the booking to show (null for a new one); isSearch: shown as found, not
        /// edited yet.
        /// </summary>
        public AddAppointmentViewModel(AppointmentModel appointment, bool isSearch)
        {
            this.appointment = appointment;
            this.isSearch = isSearch;
            if (appointment != null)
            {
                appointmentTime = appointment.beginDateTime;
                appointmentEndTime = appointment.endDateTime;
                remark = appointment.remarks;
                PrepayAmount = appointment.prepayAount;
                guiderUid = appointment.beReservedorUid ?? 0;
                appointmentPlanUid = appointment.appointmentplanUid;
                appointmentNo = appointment.appointmentNo;
                if ((appointment.customerUid ?? 0) > 0)
                {
                    currentCustomer = new Customer { UId = appointment.customerUid.Value, Name = appointment.customerName, Tel = appointment.customerTel };
                }
                CustomerName = appointment.customerName;
                CustomerTel = appointment.customerTel;
            }
            Guiders = new Dictionary<long, string> { { 0, "不指定".Localize() } };
            var guiders = InstanceFactory.Current.GetInstance<IGuiderRepository>()?.GetGuiders();
            if (guiders != null)
            {
                foreach (var guider in guiders.Where(o => !Guiders.ContainsKey(o.UId)))
                {
                    Guiders.Add(guider.UId, guider.JobNumber + "/" + guider.Name);
                }
            }
            SaveCommand = new ActionCommand(() => Save());
            SelectCustomerCommand = new ActionCommand(SelectCustomer);
            CloseCommand = new ActionCommand(() => navigationWindowService?.CloseWindow());
        }

        /// <summary>
        /// The window the page is shown in (set by the page when it is loaded).
        /// </summary>
        public INavigationWindowService navigationWindowService { get; set; }

        public AppointmentModel Appointment => appointment;

        public bool IsNew => appointment == null || (appointment.uid ?? 0) == 0;

        /// <summary>
        /// The booking's status (0 booked, 1 paid/arrived), 0 for a new one.
        /// </summary>
        public int Status => appointment?.status ?? 0;

        public DateTime? AppointmentTime
        {
            get { return appointmentTime; }
            set { appointmentTime = value; RaiseNotifyPropertyChanged(); }
        }

        public DateTime? AppointmentEndTime
        {
            get { return appointmentEndTime; }
            set { appointmentEndTime = value; RaiseNotifyPropertyChanged(); }
        }

        /// <summary>
        /// Shown as found (read only) until something is changed.
        /// </summary>
        public bool IsSearch
        {
            get { return isSearch; }
            set { isSearch = value; RaiseNotifyPropertyChanged(); }
        }

        public bool IsSearchCustomer
        {
            get { return isSearchCustomer; }
            set { isSearchCustomer = value; RaiseNotifyPropertyChanged(); }
        }

        /// <summary>
        /// A pet boarding booking keeps its own end date when the start day changes.
        /// </summary>
        public bool IsPetFosterageAppointment
        {
            get { return PosClientContext.IndustryVersion == IndustryVersion.Pet && appointment?.serviceMethod == 1; }
        }

        public string Remark
        {
            get { return remark; }
            set { remark = value; RaiseNotifyPropertyChanged(); }
        }

        /// <summary>
        /// The card number or phone typed to look the customer up.
        /// </summary>
        public string CustomerNumber
        {
            get { return customerNumber; }
            set { customerNumber = value; RaiseNotifyPropertyChanged(); }
        }

        public string CustomerName { get; set; }

        public string CustomerTel { get; set; }

        public Customer CurrentCustomer
        {
            get { return currentCustomer; }
            set
            {
                currentCustomer = value;
                if (value != null)
                {
                    CustomerName = value.Name;
                    CustomerTel = value.Tel;
                    IsSearchCustomer = true;
                }
                RaiseNotifyPropertyChanged();
                RaiseNotifyPropertyChanged("CustomerName");
                RaiseNotifyPropertyChanged("CustomerTel");
            }
        }

        public Dictionary<long, string> Guiders { get; private set; }

        public long GuiderUid
        {
            get { return guiderUid; }
            set { guiderUid = value; RaiseNotifyPropertyChanged(); }
        }

        public long? AppointmentPlanUid
        {
            get { return appointmentPlanUid; }
            set { appointmentPlanUid = value; RaiseNotifyPropertyChanged(); }
        }

        public string AppointmentNo
        {
            get { return appointmentNo; }
            set { appointmentNo = value; RaiseNotifyPropertyChanged(); }
        }

        /// <summary>
        /// The deposit typed on the booking page.
        /// </summary>
        public decimal? PrepayAmount { get; set; }

        public IViewCommand SaveCommand { get; }

        public IViewCommand SelectCustomerCommand { get; }

        public IViewCommand CloseCommand { get; }

        Customer ICustomerSelectorActionHander.Customer => CurrentCustomer;

        bool ICustomerSelectorActionHander.ChangeCustomer(Customer customer, out string msg)
        {
            msg = null;
            CurrentCustomer = customer;
            return true;
        }

        bool ICustomerSelectorActionHander.OnCustomerChanging(Customer currentCustomer, Customer newCustomer)
        {
            return true;
        }

        void ICustomerSelectorActionHander.OnCustomerChanged(Customer previousCustomer, Customer currentCustomer)
        {
            CurrentCustomer = currentCustomer;
        }

        /// <summary>
        /// Looks the typed number up in the customer selector.
        /// </summary>
        public void SelectCustomer()
        {
            ViewController.Current?.SearchCustomer(CustomerNumber, CurrentCustomer, this);
        }

        /// <summary>
        /// Closing a changed booking saves it; one shown as found closes as it is.
        /// </summary>
        public void EdittoSave()
        {
            if (!IsSearch && !IsNew)
            {
                Save();
            }
        }

        /// <summary>
        /// The booking's checks: a customer (selected or named with a phone), a start time and an
        /// end after it.
        /// </summary>
        internal bool Validate(out string msg)
        {
            msg = null;
            if (CurrentCustomer == null && (string.IsNullOrWhiteSpace(CustomerName) || string.IsNullOrWhiteSpace(CustomerTel)))
            {
                msg = "请选择预约会员或输入客户姓名和电话！".Localize();
            }
            else if (AppointmentTime == null)
            {
                msg = "请选择预约时间！".Localize();
            }
            else if (AppointmentEndTime != null && AppointmentEndTime <= AppointmentTime)
            {
                msg = "预约结束时间必须晚于开始时间！".Localize();
            }
            return msg == null;
        }

        /// <summary>
        /// Sends the booking (new or changed) to the server and closes the page with a true result.
        /// </summary>
        public bool Save()
        {
            string msg;
            if (!Validate(out msg))
            {
                ViewController.Current?.ShowMessage(msg);
                return false;
            }
            var model = appointment ?? new AppointmentModel();
            model.beginDateTime = AppointmentTime;
            model.endDateTime = AppointmentEndTime;
            model.remarks = Remark;
            model.beReservedorUid = GuiderUid > 0 ? GuiderUid : (long?)null;
            model.appointmentplanUid = AppointmentPlanUid;
            model.appointmentNo = AppointmentNo;
            model.customerUid = CurrentCustomer?.UId;
            model.customerName = CurrentCustomer?.Name ?? CustomerName;
            model.customerTel = CurrentCustomer?.Tel ?? CustomerTel;
            model.cashierUid = Cashier.Current?.UId;
            if (PrepayAmount.HasValue)
            {
                model.prepayAount = PrepayAmount;
            }
            bool isNew = IsNew;
            if (isNew)
            {
                model.status = 0;
            }
            if (!ObjectsContainer.GetObject<IAppointmentServices>().EditAppomient(model, isNew, out msg))
            {
                ViewController.Current?.ShowMessage(msg);
                return false;
            }
            IsSearch = true;
            if (navigationWindowService != null && !navigationWindowService.IsWindowClosed())
            {
                navigationWindowService.CurrentWindow.DialogResult = true;
                navigationWindowService.CloseWindow();
            }
            return true;
        }
    }
}
