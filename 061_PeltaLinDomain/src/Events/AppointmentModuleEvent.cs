/*
 * Defines the appointment-ordering event, reached through a lazily created shared instance, and
 * its argument object. The argument names the customer, appointment type, model and id, ticket
 * payments and a local order number. It also carries a settable success flag and an optional
 * window size and state.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using System.Collections.Generic;
using System.Windows;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 预约点单
    /// </summary>
    public class AppointmentModuleEvent : BaseEvent<AppointmentModuleArgs>
    {
        private static AppointmentModuleEvent current;

        public static AppointmentModuleEvent Current
        {
            get
            {
                // Only the first read builds the instance; every later read returns that same
                // object.
                if (current == null)
                    current = new AppointmentModuleEvent();
                return current;
            }
        }
    }

    /// <summary>
    /// 预约点单事件参数
    /// </summary>
    public class AppointmentModuleArgs : BaseWindowOwner
    {
        public AppointmentModuleArgs()
        { }

        public AppointmentModuleArgs(Customer customer)
        {
            this.CurrentCustomer = customer;
        }

        public Customer CurrentCustomer { set; get; }
        /// <summary>
        /// Size and state are nullable, so an unset value stays distinct from any real size or
        /// state.
        /// </summary>
        public System.Drawing.Size? WindowSize { set; get; }
        public WindowState? WindowState { set; get; }
        public bool IsOpenAppointmentCancel { get; set; }
        public AppointmentType AppointmentType { get; set; }
        public AppointmentModel AppointmentModel { get; set; }
        public long AppointmentUid{ get; set; }
        public IEnumerable<AppointmentPayment> TicketPayments { get; set; }
        public bool IsSuccessful { set; get; }
        public string LocalOrderNo { get; set; }
    }
}
