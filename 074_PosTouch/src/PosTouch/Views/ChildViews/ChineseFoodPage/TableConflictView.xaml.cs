/*
 * Displays a table conflict bound to a TableConflictViewModel. The view model comes in through
 * ViewBinding and is kept in tempViewModel as well as set as DataContext. A null argument or an
 * object of another type leaves both unchanged.
 */
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels;
using PosTouch.ViewModels.ChineseFoodPage;
using System.Windows;
using System.Windows.Controls;


namespace PosTouch.Views.ChildViews.ChineseFoodPage
{
    /// <summary>
    /// TableConflictView.xaml 的交互逻辑
    /// </summary>
    public partial class TableConflictView : UserControl, IWPFView
    {
        private TableConflictViewModel tempViewModel;
        public TableConflictView()
        {
            this.InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel == null) return;
            if (viewModel is TableConflictViewModel)
            {
                tempViewModel = viewModel as TableConflictViewModel;

                this.DataContext = tempViewModel;
            }
        }
    }
}
