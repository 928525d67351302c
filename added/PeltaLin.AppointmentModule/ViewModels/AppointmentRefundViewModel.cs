using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;

namespace PeltaLin.AppointmentModule.ViewModels
{
    /// <summary>
    /// Deletes a paid booking and gives its deposit back (AppointmentModuleEvent with
    /// AppointmentType.AppointmentRefund, and AppointmentRefundPage): a deposit taken through a
    /// third-party channel (the booking's local order number) is refunded first through the
    /// payment module; then the booking is deleted with its payments listed as returned.
    /// </summary>
    public class AppointmentRefundViewModel : Bindable
    {
        private readonly long appointmentUid;
        private readonly List<AppointmentPayment> payments;
        private readonly string localOrderNo;

        public AppointmentRefundViewModel(long appointmentUid, IEnumerable<AppointmentPayment> payments, string localOrderNo, AppointmentModel appointmentModel)
        {
            this.appointmentUid = appointmentUid;
            this.payments = payments?.ToList() ?? new List<AppointmentPayment>();
            this.localOrderNo = localOrderNo;
        }

        /// <summary>
        /// The deposit paid for the booking.
        /// </summary>
        private decimal RefundAmount
        {
            get { return payments.Sum(o => o.amount); }
        }

        /// <summary>
        /// False with the reason when the third-party refund or the deletion fails; the booking is
        /// not deleted when its deposit could not be refunded.
        /// </summary>
        public bool DeleteAppointment(out string msg)
        {
            msg = null;
            if (!string.IsNullOrEmpty(localOrderNo) && RefundAmount > 0)
            {
                var args = new RequestThirdPaymentRefundArgs { LocalOrderNo = localOrderNo, TotalAmount = RefundAmount };
                new RequestThirdPaymentRefundEvent().RaiseEvent(args);
                if (args.IsSuccessful != true)
                {
                    msg = "预约订金退款失败!".Localize();
                    return false;
                }
            }
            var request = new DelAppointmentV2RequestModel
            {
                appointmentUid = appointmentUid,
                returnBackPayments = payments.Select(o => new ReturnBackPayment
                {
                    payMethodCode = o.payMethod,
                    balance = o.amount,
                    externalOrderNo = o.externalOrderNo,
                    localOrderNo = o.localOrderNo,
                    localPayHistory = o.localPayHistory,
                    paymentId = o.paymentId
                }).ToList()
            };
            return InstanceFactory.Current.GetInstance<IAppointmentServices>().DeleteAppomientV2(request, out msg);
        }
    }
}
