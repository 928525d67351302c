/*
 * Hosts the general edit page over the shared view model: when its grid loads it hands the view
 * model the page's navigation service, Escape and Enter run the close and confirm commands, and
 * clicking the text area toggles the on-screen keyboard.
 */
using PeltaLin.CommonModule.ViewModels;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.CommonModule.Views
{
    /// <summary>
    /// EditDomainPage.xaml 的交互逻辑
    /// </summary>
    public partial class EditDomainPage : WindowPage
    {
        private EditDomainViewModel _editDomainViewModel;

        public EditDomainPage(EditDomainViewModel editDomainViewModel)
        {
            InitializeComponent();
            _editDomainViewModel = editDomainViewModel;
            DataContext = _editDomainViewModel;
        }

        #region 方法

        private void Grid_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Runs each time the grid loads, replacing the view model's window service with this
            // page's.
            _editDomainViewModel.windowService = NavigationWindowService;
        }

        private void Grid_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Preview keys tunnel from the grid before the focused control sees them; marking them
            // handled keeps the text box from also acting on Escape or Enter.
            if (e.Key == Key.Escape)
            {
                //esc退出
                e.Handled = true;
                _editDomainViewModel?.CloseCommand.Execute(null);
            }
            else if (e.Key == Key.Return)
            {
                e.Handled = true;
                _editDomainViewModel?.ConfirmCommand.Execute(null);
            }
        }

        private void txtOpenKeyBoard(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (ScreenKeyboard.Visibility == System.Windows.Visibility.Visible)
            {
                ScreenKeyboard.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                ScreenKeyboard.Visibility = System.Windows.Visibility.Visible;
            }
        }

        #endregion
    }
}
