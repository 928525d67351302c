/*
 * Window page whose code-behind only loads its XAML component; any behaviour comes from the markup
 * and the DataContext it is given.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using PeltaLin.BeverageDepositModule.ViewModels;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.BeverageDepositModule.Views
{
    /// <summary>
    /// ConsumerTodayTakeOutListView.xaml 的交互逻辑
    /// </summary>
    public partial class ConsumerTodayTakeOutListView : WindowPage
    {
        public ConsumerTodayTakeOutListView()
        {
            InitializeComponent();
        }
    }
}
