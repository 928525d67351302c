using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.Appointment.AppointmentForBaking
{
    public partial class AppointmentProductItemsViewModel
    {
        /// <summary>
        /// The ticket of the order's lines: the deposit form (frmCashierDepositBaking) lists and adds the
        /// promotion coupons the order takes on it.
        /// </summary>
        public V_Ticket CurrentTicket { get; set; } = new V_Ticket();
    }
}
