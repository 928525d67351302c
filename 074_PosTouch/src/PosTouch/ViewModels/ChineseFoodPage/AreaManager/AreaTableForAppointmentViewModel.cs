/*
 * Wraps one appointment's table status for binding by copying its uid, customer name, time and
 * people count from an AppointmentTableStatus when constructed. The constructor does not fill
 * CustomerTel. Each settable property raises a change notification through
 * RaiseNotifyPropertyChanged. DoPendingOrder reloads the full appointment detail by uid and passes
 * it to a new Chinese-food AppointmentViewModel's DoPendingOrder with null as the second argument,
 * then returns that call's result.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using System;
using PeltaLin.Domain.Services;

namespace PosTouch.ViewModels.ChineseFoodPage.AreaManager
{
    public class AreaTableForAppointmentViewModel : Bindable
    {
        public AreaTableForAppointmentViewModel(AppointmentTableStatus appointmentTableStatus)
        {
            this.AppointmentUid = appointmentTableStatus.AppointmentUid;
            this.CustomerName = appointmentTableStatus.CustomerName;
            this.AppointmentTime = appointmentTableStatus.AppointmentTime;
            this.PeopleCount = appointmentTableStatus.PeopleCount;      
        }

        /// <summary>
        /// Set only by the constructor; DoPendingOrder uses it as the key when it queries the
        /// appointment detail.
        /// </summary>
        public long AppointmentUid { get; private set; }
        private string customerName;
        public string CustomerName
        {
            get { return customerName; }
            set
            {
                RaiseNotifyPropertyChanged(ref customerName, value);
            }
        }

        private string customerTel;
        public string CustomerTel
        {
            get { return customerTel; }
            set
            {
                RaiseNotifyPropertyChanged(ref customerTel, value);
            }
        }

        private DateTime appointmentTime;
        public DateTime AppointmentTime
        {
            get { return appointmentTime; }
            set
            {
                RaiseNotifyPropertyChanged(ref appointmentTime, value);
            }
        }

        private int peopleCount;
        public int PeopleCount
        {
            get { return peopleCount; }
            set
            {
                RaiseNotifyPropertyChanged(ref peopleCount, value);
            }
        }

        internal bool DoPendingOrder()
        {
            // The detail is fetched again from the service on each call, not taken from the copied
            // properties, so edits to CustomerName or PeopleCount here do not reach the pending
            // order.
            var appointment = InstanceFactory.Current.GetInstance<IAppointmentServices>().QueryAppointmentDetail(AppointmentUid);
            var vm = new ViewModels.Appointment.ChineseFood.AppointmentViewModel();
            return vm.DoPendingOrder(appointment, null);
        }
    }
}
