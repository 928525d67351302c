/*
 * Code-behind for a guider list with a search box. ViewBinding stores a
 * TicketItemGuiderMultiSelectViewModel as both DataContext and field. Up and Down move the
 * selection through that view model and scroll the list to the selected row. Return runs its
 * SureCommand. The search box takes focus when the control loads.
 */
using PosTouch.ViewModels.TicketViewModels;
using PosTouch.Views;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PosTouch.Views.ChildViews.Guiders.GuiderSelector
{
    /// <summary>
    /// GuiderSelectForWpf.xaml 的交互逻辑
    /// </summary>
    public partial class GuiderSelectForWpf : UserControl, IWPFView
    {
        /// <summary>
        /// Set only by ViewBinding. The key handler dereferences it without a check, so a matching
        /// view model must be bound before keys arrive.
        /// </summary>
        TicketItemGuiderMultiSelectViewModel ViewModel;
        public GuiderSelectForWpf()
        {
            InitializeComponent();
            this.PreviewKeyDown += GuiderSelectForWpf_PreviewKeyDown;
            this.Loaded += GuiderSelectForWpf_Loaded;
            
        }

        private void GuiderSelectForWpf_Loaded(object sender, RoutedEventArgs e)
        {
            //下面的按钮Tab不到这个搜索框，只能强制性的获取焦点。
            tbSearch.Focus();
        }

        private void GuiderSelectForWpf_PreviewKeyDown(object sender, KeyEventArgs e)
        {   
            // The items control's first visual child is taken as the ScrollViewer. If it is
            // another type, the cast yields null and the ?. calls skip scrolling.
            ScrollViewer scrollViewer = VisualTreeHelper.GetChild(itemsControl, 0) as ScrollViewer;
            if (e.Key == Key.Up)
            {
                ViewModel.Previous();
                int index = ViewModel.GuiderItemViewModels.IndexOf(ViewModel.GuiderItemViewModels.FirstOrDefault(o => o.IsSelected));
                // Rows are treated as 48 units tall. For example, a selected item at index 3
                // scrolls to offset 144.
                scrollViewer?.ScrollToVerticalOffset(48 * index);
            }
            else if (e.Key == Key.Down)
            {
                ViewModel.Next();
                int index = ViewModel.GuiderItemViewModels.IndexOf(ViewModel.GuiderItemViewModels.FirstOrDefault(o => o.IsSelected));
                scrollViewer?.ScrollToVerticalOffset(48 * index);
            }
            else if(e.Key == Key.Return)
                ViewCommandExecutor.RunCommand(ViewModel.SureCommand, null);

        }

        #region IWPFView interface

        public IPage CurrentPage
        {
            get;
            set;
        }

        public IViewLocator ViewLocator
        {
            get;
            set;
        }

        public void ViewBinding(object viewModel)
        {
            if (viewModel != null && viewModel is TicketItemGuiderMultiSelectViewModel)
            {
                TicketItemGuiderMultiSelectViewModel vm = viewModel as TicketItemGuiderMultiSelectViewModel;
                this.DataContext = vm;
                ViewModel = vm;
                
            }
        }
        #endregion
    }
}
