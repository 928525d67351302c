/*
 * Shows the refund screen for choosing serial-numbered items as a modal window through the static
 * ShowDialog. ShowDialog binds the given view model as DataContext and gives it a reference to the
 * window while the dialog is open. The finally block clears that reference again even if showing
 * the window throws.
 */
using PosTouch.ViewModels;
using System.Windows;

namespace PosTouch.Views.ChildViews.Ticket.SalesTicket
{
    /// <summary>
    /// 序列号多支退款商品选择页面
    /// </summary>
    public partial class RefundSNProductItemView : Window
    {
        /// <summary>
        /// Keeps the most recent view model after the dialog closes, because only the window
        /// reference is reset.
        /// </summary>
        static RefundSNProductItemViewModel tempViewModel;

        public RefundSNProductItemView()
        {
            InitializeComponent();
        }

        public static bool? ShowDialog(RefundSNProductItemViewModel pageViewModel)
        {
            try
            {
                RefundSNProductItemView view = new RefundSNProductItemView();
                tempViewModel = pageViewModel;

                view.DataContext = pageViewModel;
                pageViewModel.RefundSNProductItemView = view;
                return view.ShowDialogEx();
            }
            finally
            {
                pageViewModel.RefundSNProductItemView = null;
            }
        }
    }
}
