/*
 * Binds this control to a guider multi-select view model and moves native keyboard focus when the
 * search box is pressed. ViewBinding accepts the view model either directly or wrapped in a
 * TicketItemForRetailItemViewModel's ViewModel property; any other input, including null, leaves
 * DataContext unchanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using PosTouch.ViewModels.TicketViewModels;

namespace PosTouch.Views.ChildViews.Ticket
{
    /// <summary>
    /// TicketItemGuiderMultiSelectView.xaml 的交互逻辑
    /// </summary>
    public partial class TicketItemGuiderMultiSelectView : UserControl, IWPFView
    {
        /// <summary>
        /// Win32 SetFocus gives keyboard focus to the native window whose handle is passed.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern IntPtr SetFocus(IntPtr hWnd);

        public TicketItemGuiderMultiSelectView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            // The direct case is checked first, so a bare TicketItemGuiderMultiSelectViewModel
            // never reaches the wrapper branch.
            if (viewModel != null && viewModel is TicketItemGuiderMultiSelectViewModel)
            {
                var vm = viewModel as TicketItemGuiderMultiSelectViewModel;
                DataContext = vm;
            }
            else if (viewModel != null && viewModel is ViewModels.Ticket.TicketItemForRetail.TicketItemForRetailItemViewModel)
            {
                var vm = viewModel as ViewModels.Ticket.TicketItemForRetail.TicketItemForRetailItemViewModel;
                // A wrapper whose inner view model is of another type is ignored.
                if (vm.ViewModel is TicketItemGuiderMultiSelectViewModel)
                {
                    var guiderVM = (vm.ViewModel as TicketItemGuiderMultiSelectViewModel);
                    DataContext = guiderVM;
                }
            }
        }

        private void TxtSearch_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Looks up the native window hosting popup and gives it keyboard focus before the
            // press is processed.
            HwndSource hwnd = (HwndSource)PresentationSource.FromVisual(popup);
            SetFocus(hwnd.Handle);
        }
    }
}
