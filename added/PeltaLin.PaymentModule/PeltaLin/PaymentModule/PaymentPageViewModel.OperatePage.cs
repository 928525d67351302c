namespace PeltaLin.PaymentModule
{
    public partial class PaymentPageViewModel
    {
        private object _paymentOpratePageData;

        /// <summary>
        /// What the page's operate area shows: the input panel of the payment or discount the cashier works on
        /// (the till's own payment view models set themselves), or the page itself to go back. Written from those
        /// callers (PosTouch.ViewModels.Payments).
        /// </summary>
        public object PaymentOpratePageData
        {
            get { return _paymentOpratePageData ?? this; }
            set { _paymentOpratePageData = value; RaiseNotifyPropertyChanged(nameof(PaymentOpratePageData)); }
        }
        private System.Collections.Generic.IEnumerable<object> _selectTags;

        /// <summary>The order tags the till's own tag editor (PosTouch.ViewModels.Payments.TagEditViewModel) confirmed.</summary>
        public System.Collections.Generic.IEnumerable<object> SelectTags
        {
            get { return _selectTags; }
            set { _selectTags = value; RaiseNotifyPropertyChanged(nameof(SelectTags)); }
        }
    }
}
