/*
 * Page that takes its DoDepositViewModel in the constructor and binds to it right after loading
 * its XAML.
 */
using PeltaLin.DepositModule.ViewModels;
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.DepositModule.Views
{
    /// <summary>
    /// DoDepositWindowPage.xaml 的交互逻辑
    /// </summary>
    public partial class DoDepositWindowPage : WindowPage
    {
        public DoDepositWindowPage(DoDepositViewModel viewModel)
        {
            InitializeComponent();
            this.DataContext = viewModel;
        }
    }
}
