/*
 * Hosts the payment QR code on the secondary screen. Its only work is to make a customer display
 * view model its DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.CodeEncoders;
using PosTouch.ViewModels.CustomerDisplay;

namespace PosTouch.Views.ChildViews.PaymentViews
{
    /// <summary>
    /// PaymentSubScreenQRView.xaml 的交互逻辑
    /// </summary>
    public partial class PaymentSubScreenQRView : UserControl, IWPFView
    {
        private CustomerDisplayViewModel tempViewModel;

        public PaymentSubScreenQRView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }

        /// <summary>
        /// 视图ViewModel绑定
        /// </summary>
        /// <param name="viewModel"></param>
        public void ViewBinding(object viewModel)
        {
            // Null and objects of other types are ignored, so the view keeps whatever DataContext
            // it already had. A later valid call replaces the context.
            if (viewModel == null) return;

            if (viewModel is CustomerDisplayViewModel)
            {
                tempViewModel = viewModel as CustomerDisplayViewModel;

                this.DataContext = tempViewModel;
            }
        }
    }
}
