/*
 * Binds this control to a guider-and-servicer multi-select view model carried inside a retail
 * ticket item wrapper, and moves native keyboard focus when either search box is pressed.
 * ViewBinding sets DataContext only when the argument is a TicketItemForRetailItemViewModel whose
 * ViewModel property holds that multi-select view model; any other input, including null, leaves
 * DataContext unchanged. Both mouse-down handlers share one SetFocus import and differ only in
 * which element's window they target.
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
    /// TicketItemGuiderAndServicerMultiSelectView.xaml 的交互逻辑
    /// </summary>
    public partial class TicketItemGuiderAndServicerMultiSelectView : UserControl, IWPFView
    {
        /// <summary>
        /// Win32 SetFocus gives keyboard focus to the native window whose handle is passed.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern IntPtr SetFocus(IntPtr hWnd);

        public TicketItemGuiderAndServicerMultiSelectView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel != null && viewModel is ViewModels.Ticket.TicketItemForRetail.TicketItemForRetailItemViewModel)
            {
                var vm = viewModel as ViewModels.Ticket.TicketItemForRetail.TicketItemForRetailItemViewModel;
                if (vm.ViewModel is ViewModels.TicketViewModels.TicketItemGuiderAndServicerMultiSelectViewModel)
                {
                    var guiderAndServicerVM = (vm.ViewModel as ViewModels.TicketViewModels.TicketItemGuiderAndServicerMultiSelectViewModel);
                    DataContext = guiderAndServicerVM;
                }
            }
        }

        private void txtGuiderSearch_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // PresentationSource.FromVisual finds the native window hosting popGuiders, and
            // SetFocus hands that window keyboard focus before the press is processed.
            HwndSource hwnd = (HwndSource)PresentationSource.FromVisual(popGuiders);
            SetFocus(hwnd.Handle);
        }

        private void txtServicerSearch_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            HwndSource hwnd = (HwndSource)PresentationSource.FromVisual(popServicers);
            SetFocus(hwnd.Handle);
        }
    }
}
