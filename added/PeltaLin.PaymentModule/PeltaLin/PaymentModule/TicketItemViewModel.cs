using System;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// One sold line of a ticket in this module's ticket views (the abnormal ticket's lines,
    /// ProductListView): the stored line and its place in the list. Held in no part: written from
    /// its callers (AbnormalTicketViewModel builds it with a Number, ProductListView reads TicketItem).
    /// </summary>
    public class TicketItemViewModel : Bindable
    {
        private int _number;

        public TicketItemViewModel(TicketItem ticketItem)
        {
            TicketItem = ticketItem ?? throw new ArgumentNullException(nameof(ticketItem));
        }

        public TicketItem TicketItem { get; }

        /// <summary>The line's place in the list (from 1).</summary>
        public int Number
        {
            get { return _number; }
            set { _number = value; RaiseNotifyPropertyChanged(nameof(Number)); }
        }
    }
}
