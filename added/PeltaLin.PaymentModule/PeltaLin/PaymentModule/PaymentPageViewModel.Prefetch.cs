using PeltaLin.PaymentModule.Models;

namespace PeltaLin.PaymentModule
{
    public partial class PaymentPageViewModel
    {
        private PaymentPrefetchService _prefetchService;

        /// <summary>
        /// Started for the order's member the first time the page asks for it (a refund page has no order
        /// context and no member).
        /// </summary>
        internal PaymentPrefetchService PrefetchService => _prefetchService ?? (_prefetchService = new PaymentPrefetchService(Context?.Customer));
    }
}
