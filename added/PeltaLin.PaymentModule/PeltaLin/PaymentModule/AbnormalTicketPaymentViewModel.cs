using System;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// One payment of an abnormal ticket (AbnormalTicketViewModel's payment lists): either a
    /// recorded ticket payment or an abnormal payment entry, its number in the list and, for an
    /// abnormal entry, its abnormal state. Held in no part: written from AbnormalTicketViewModel.
    /// </summary>
    public class AbnormalTicketPaymentViewModel : Bindable
    {
        private string _serialNumber;

        public AbnormalTicketPaymentViewModel(TicketPayment ticketPayment)
        {
            TicketPayment = ticketPayment ?? throw new ArgumentNullException(nameof(ticketPayment));
        }

        public AbnormalTicketPaymentViewModel(AbnormalTicketPayment abnormalTicketPayment)
        {
            AbnormalTicketPayment = abnormalTicketPayment ?? throw new ArgumentNullException(nameof(abnormalTicketPayment));
        }

        /// <summary>The recorded payment (null for an abnormal entry).</summary>
        public TicketPayment TicketPayment { get; }

        /// <summary>The abnormal payment entry (null for a recorded payment).</summary>
        public AbnormalTicketPayment AbnormalTicketPayment { get; }

        /// <summary>The payment's number in the ticket's list.</summary>
        public string SerialNumber
        {
            get { return _serialNumber; }
            set { _serialNumber = value; RaiseNotifyPropertyChanged(nameof(SerialNumber)); }
        }

        /// <summary>The abnormal entry's state (null for a recorded payment).</summary>
        public int? AbnormalState => AbnormalTicketPayment?.AbnormalState;
    }
}
