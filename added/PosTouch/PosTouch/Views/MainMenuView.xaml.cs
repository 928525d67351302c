using System.Windows;
using System.Windows.Controls;
using PosTouch.ViewModels.Menus;

namespace PosTouch.Views
{
    /// <summary>
    /// The main menu page's view (MainMenuPage shows it through its template selector): one button per
    /// menu entry; a button runs its entry (MainMenuViewModel.Select). Held in no part; written from
    /// its page.
    /// </summary>
    public partial class MainMenuView : UserControl
    {
        public MainMenuView()
        {
            InitializeComponent();
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            var item = (sender as FrameworkElement)?.DataContext as MenuItemViewModel;
            (DataContext as MainMenuViewModel)?.Select(item);
        }
    }
}
