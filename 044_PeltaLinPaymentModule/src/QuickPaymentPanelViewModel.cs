/*
 * Bindable view model with only an empty parameterless constructor.
 */
using PeltaLin.Core;

namespace PeltaLin.PaymentModule
{
    public class QuickPaymentPanelViewModel : Bindable
    {
        public QuickPaymentPanelViewModel()
        {
        }
    }
}
