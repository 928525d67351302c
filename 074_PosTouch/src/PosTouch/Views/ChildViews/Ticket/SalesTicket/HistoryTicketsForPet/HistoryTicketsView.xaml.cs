/*
 * A WPF view listing history tickets that loads more data as the user scrolls. ViewBinding accepts
 * only a HistoryTicketsViewModel: it sets it as the DataContext and registers the GoBack hot key
 * to the view model's BackCommand. The scroll handler asks the same view model for the next batch
 * once the grid reaches its bottom.
 */
using System.Windows.Controls;
using System.Windows;
using PosTouch.ViewModels.TicketViewModels;

namespace PosTouch.Views.ChildViews.Ticket.SalesTicket.HistoryTicketsForPet
{
    /// <summary>
    /// Interaction logic for HistoryTicketsView.xaml
    /// </summary>
    public partial class HistoryTicketsView : IWPFView
    {
        private HistoryTicketsViewModel _viewModel;
        public HistoryTicketsView()
        {
            InitializeComponent();
        }


        #region IWPFView 成员


        public IPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }

        #endregion 

        #region IView 成员

        public void ViewBinding(object viewModel)
        {
            if (viewModel != null && viewModel is HistoryTicketsViewModel)
            {
                this._viewModel = viewModel as HistoryTicketsViewModel;
                this.DataContext = this._viewModel;

                AppHotKeyManager appHotKeyManager = new AppHotKeyManager(this, (int)(AppHotKeyRegisterTimeType.PageLoading));
                appHotKeyManager.RegisterHotKey(PeltaLin.Domain.Objects.HotKeyActionType.GoBack, this._viewModel.BackCommand);
            }
        }

        #endregion

        private void DataGrid_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = e.OriginalSource as ScrollViewer;
            // The zero-offset test keeps a list with nothing to scroll from triggering a load,
            // since there an offset of 0 equals a ScrollableHeight of 0. Before binding,
            // _viewModel is null and the call is skipped.
            if (e.VerticalOffset != 0 && e.VerticalOffset == scrollViewer.ScrollableHeight)
            {
                //滚动到底端
                _viewModel?.queryNextTicketDataHistory();
            }

        }
    }
}
