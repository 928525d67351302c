/*
 * Hosts a dialog that opens centred on its owner and maximizes when the base form setting is
 * maximized. An EditDomainWindowViewModel can close it through CloseAction, which sets
 * DialogResult. Escape closes it through the view model's CloseCommand, starting only from the
 * second release.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.UIKit;
using PosTouch.Views;

namespace PosTouch.Views
{
    /// <summary>
    /// EditDomainWindow.xaml ÇÃâěŹĀ
    /// </summary>
    public partial class EditDomainWindow : Window, IDisposable
    {
        public EditDomainWindow(object viewModel)
        {
            InitializeComponent();
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            if (BaseFormSetting.WindowState == System.Windows.Forms.FormWindowState.Maximized)
                this.WindowState = WindowState.Maximized;
            this.DataContext = viewModel;
            // Only this view model type gets a CloseAction, so other view models have no way to
            // close the window.
            if (this.DataContext is ViewModels.EditDomainWindowViewModel)
            {
                (this.DataContext as ViewModels.EditDomainWindowViewModel).CloseAction = new Action<bool?>((result) =>
                {
                    this.CloseEx(result);
                });
            }
        }
        /// <summary>
        /// Cleared by the first Escape release, so that release is ignored and the second one
        /// closes the window.
        /// </summary>
        bool isFirstClick = true;
        private void CloseEx(bool? result)
        {
            this.DialogResult = result;
            this.Close();
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            this.pwd?.Focus();
        }

        private void Grid_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Marked handled even on the ignored first press, so the key-up never reaches
                // child controls.
                e.Handled = true;
                if (isFirstClick)
                {
                    isFirstClick = false;
                    return;
                }
                var vm = this.DataContext as ViewModels.EditDomainWindowViewModel;
                if (vm == null)
                    return;
                vm.CloseCommand.Execute(null);
            }
        }

        private void txtOpenKeyBoard(object sender, MouseButtonEventArgs e)
        {
            // Each click flips the on-screen keyboard between shown and collapsed.
            if (this.ScreenKeyboard.Visibility == Visibility.Visible)
                this.ScreenKeyboard.Visibility = Visibility.Collapsed;
            else
                this.ScreenKeyboard.Visibility = Visibility.Visible;
        }

        #region IDisposable ≥…‘Ī

        public void Dispose()
        {
        }

        #endregion
    }
}
