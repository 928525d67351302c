using System.Windows;
using PeltaLin.UIKit.Controls;

using MessageBoxResult = PeltaLin.UIKit.Controls.MessageBoxResult;

namespace PeltaLin.BeverageDepositModule.Views
{
    /// <summary>
    /// The remark of an action on a deposit order (take out, defer, back to stock): edits the
    /// Remark of the order editor it is given as DataContext. Cancel puts the remark back as it
    /// was. Held in no part; written from its callers (TakeOutView, DefermentView,
    /// BackToInventoryView).
    /// </summary>
    public partial class RemarkView : WindowPage
    {
        private string original;
        private bool confirmed;

        public RemarkView()
        {
            InitializeComponent();
        }

        protected override void OnLoaded()
        {
            original = (DataContext as ViewModels.OrderEditorViewModel)?.Remark;
            txtRemark.Focus();
            txtRemark.SelectAll();
            base.OnLoaded();
        }

        private void OkClick(object sender, RoutedEventArgs e)
        {
            confirmed = true;
            DialogResult = MessageBoxResult.OK;
            CloseWindow();
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as ViewModels.OrderEditorViewModel;
            if (!confirmed && viewModel != null)
            {
                viewModel.Remark = original;
            }
            DialogResult = MessageBoxResult.Cancel;
            CloseWindow();
        }
    }
}
