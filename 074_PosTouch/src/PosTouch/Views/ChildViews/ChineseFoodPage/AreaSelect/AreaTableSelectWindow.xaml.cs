/*
 * Dialog window whose constructor sets the given AreaTableSelectWindowViewModel as DataContext
 * right after InitializeComponent, so the XAML bindings resolve against it.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.UIKit;
using PosTouch.ViewModels.ChineseFoodPage.AreaSelect;
using PeltaLin.UIKit.Controls;
using PeltaLin.Domain;



namespace PosTouch.Views.ChildViews.ChineseFoodPage.AreaSelect
{
    /// <summary>
    /// Interaction logic for AreaTableSelectWindow.xaml
    /// </summary>
    public partial class AreaTableSelectWindow : WindowEx
    {
        public AreaTableSelectWindow(AreaTableSelectWindowViewModel viewModel)
        {
            InitializeComponent();

            this.DataContext = viewModel;
        }
    }
}
