/*
 * User control with no code-behind logic beyond loading its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// SearchGuiderView.xaml 的交互逻辑
    /// </summary>
    public partial class SearchGuiderView : UserControl
    {
        public SearchGuiderView()
        {
            InitializeComponent();
        }
    }
}
