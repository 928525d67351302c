/*
 * A full-screen learning list bound to a new LearnViewModel. The Invalid button opens
 * LearnInvalidListPage as a dialog window, and pressing the right mouse button on a row's CheckBox
 * runs that row's AIProductImageViewModel.RemoveCommand.
 */
using System.Windows;
using System.Windows.Input;
using PeltaLin.AIModule.ViewModels;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Threading;
using PeltaLin.UIKit.Controls;
using System.Windows.Controls;
using System.Windows.Threading;

namespace PeltaLin.AIModule.Views.LearnViews
{
    /// <summary>
    /// Interaction logic for LearnListPage.xaml
    /// </summary>
    public partial class LearnListPage : WindowPage
    {
        public LearnListPage()
        {
            this.InitializeComponent();
            var viewModel = new LearnViewModel();
            this.DataContext = viewModel;
            this.Width = SystemParameters.PrimaryScreenWidth;
            // Uses the same sizing rule as LearnInvalidListPage: full width, and height 10 units
            // short of the primary screen.
            this.Height = SystemParameters.PrimaryScreenHeight - 10;
        }

        private void btnLoadData_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
        }
        private void btnLoadData_Click(object sender, RoutedEventArgs e)
        {
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.CloseWindow();
        }

        private void BtnInvalid_Click(object sender, RoutedEventArgs e)
        {
            // A new page is built on each click, so every opening starts with its own new
            // LearnInvalidViewModel.
            NavigationWindowService.ShowDialogWindow(new LearnInvalidListPage());
        }

        private void Btn_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The type checks make presses on other controls, or on checkboxes bound to other
            // data, do nothing.
            if (sender is CheckBox)
            {
                var check = (CheckBox)sender;
                if (check.DataContext is AIProductImageViewModel)
                {
                    var product = check.DataContext as AIProductImageViewModel;
                    if (product != null)
                    {
                        // The command runs with a null parameter, so it works from the row's own
                        // data alone.
                        product.RemoveCommand.Execute(null);
                    }
                }
            }
        }
    }
}
