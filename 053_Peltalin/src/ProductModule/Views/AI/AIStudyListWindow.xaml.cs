/*
 * Main full-screen window of the AI study list, backed by a new AIStudyListViewModel. It opens two
 * modal windows: the invalid-list window, which gets this window as owner, and a detail window for
 * the group taken from the clicked button's DataContext. Right-clicking an image's checkbox runs
 * that image's RemoveCommand. The search box takes focus once the window has loaded.
 */
using PeltaLin.ProductModule.ViewModels.AI;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PeltaLin.ProductModule.Views.AI
{
    /// <summary>
    /// AIStudyListWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AIStudyListWindow : WindowEx
    {
        public AIStudyListWindow()
        {
            InitializeComponent();
            var viewModel = new AIStudyListViewModel();
            this.DataContext = viewModel;
            // Covers the primary monitor from its top-left corner, the same layout the
            // invalid-list window uses.
            this.Left = 0;
            this.Top = 0;
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.Height = SystemParameters.PrimaryScreenHeight;
        }

       

        private void btnLoadData_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            
        }

        private void btnLoadData_Click(object sender, RoutedEventArgs e)
        {
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void BtnInvalid_Click(object sender, RoutedEventArgs e)
        {
            Window window = new AIStudyListInvalidWindow();
            window.SetOwner(this);
            // ShowDialog blocks here until the invalid-list window is closed.
            window.ShowDialog();
        }

        private void Btn_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is CheckBox)
            {
                CheckBox checkBox = (CheckBox)sender;
                if (checkBox.DataContext is AIProductImageViewModel)
                {
                    AIProductImageViewModel aIProduct = checkBox.DataContext as AIProductImageViewModel;
                    if (aIProduct != null)
                    {
                        // Only a checkbox bound to an AIProductImageViewModel triggers removal,
                        // with no command parameter; the command itself does the removal.
                        aIProduct.RemoveCommand.Execute(null);
                    }
                }
            }
        }

        private void btnShowDetails_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button)
            {
                Button button = (Button)sender;
                if (button.DataContext is AIProductImageGroup)
                {
                    AIProductImageGroup aIProduct = button.DataContext as AIProductImageGroup;
                    // The group object itself becomes the detail window's DataContext. Unlike the
                    // invalid-list dialog, no owner is set here.
                    AIStudyListDetailWindow window = new AIStudyListDetailWindow(aIProduct);
                    window.ShowDialog();
                }
            }
        }

        private void WindowEx_Loaded(object sender, RoutedEventArgs e)
        {
            tbSearchTxt.Focus();//搜索框默认获得焦点
        }
    }
}
