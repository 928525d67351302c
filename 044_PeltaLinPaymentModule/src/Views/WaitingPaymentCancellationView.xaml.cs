using System.Windows.Controls;

namespace PeltaLin.PaymentModule.Views {
    /// <summary>
    ///     View shown while waiting for a payment cancellation.
    /// </summary>
    public partial class WaitingPaymentCancellationView : UserControl {
        /// <summary>
        ///     Constructor.
        /// </summary>
        public WaitingPaymentCancellationView() {
            // Loads the XAML and assigns the named Icon field, which stays null until then.
            InitializeComponent();
        }
    }
}
