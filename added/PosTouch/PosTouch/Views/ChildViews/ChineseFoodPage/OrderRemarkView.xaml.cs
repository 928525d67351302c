using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.ChineseFoodPage
{
    /// <summary>
    /// The order remark editor (remark text, preset remarks, confirm/cancel) over ChinessFoodOrderRemarkViewModel:
    /// the content of OrderRemarkWindow and the view of ChineseFoodOrderRemarkPage.
    /// </summary>
    public partial class OrderRemarkView : UserControl, IWPFView
    {
        public OrderRemarkView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel != null)
            {
                this.DataContext = viewModel;
            }
        }
    }
}
