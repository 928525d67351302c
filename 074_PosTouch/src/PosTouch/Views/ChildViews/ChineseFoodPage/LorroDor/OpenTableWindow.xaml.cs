/*
 * Code-behind for a dialog over an OpenTableViewModel: Cancel closes with DialogResult false, and
 * Confirm closes with true only when the view model accepts.
 */
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.ChineseFoodPage.LorroDor
{
    /// <summary>
    /// 联台开台界面
    /// </summary>
    public partial class OpenTableWindow : PeltaLin.UIKit.Controls.WindowEx
    {
        public OpenTableWindow(OpenTableViewModel viewModel)
        {
            InitializeComponent();
            this.DataContext = viewModel;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            var model = this.DataContext as OpenTableViewModel;
            // The tbMode selected index is passed to Confirm; if Confirm returns false the dialog
            // stays open so the user can correct the input.
            if (model != null && model.Confirm(tbMode.SelectedIndex))
            {
                this.DialogResult = true;
                this.Close();
            }
        }
    }
}
