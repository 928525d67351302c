using PeltaLin.Core;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// The abnormal-ticket manager (held in no part; written from its view model and bar): the tickets
    /// of the till that failed to upload, listed when the page opens, and the upload of the selected one.
    /// </summary>
    public partial class AbnormalTicketManagerPage : WindowPage
    {
        public AbnormalTicketManagerPage()
        {
            InitializeComponent();
            TitleBar.BackCommand = new ActionCommand(() => this.CloseWindow());
            DataContext = new AbnormalTicketManagerViewModel();
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            (DataContext as AbnormalTicketManagerViewModel)?.CurrentTicketSelector.SearchAsync();
        }
    }
}
