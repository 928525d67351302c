/*
 * Hosts the payment-method buttons of a promotion-coupon payment. ViewBinding takes the methods
 * panel from the view model's PaymentModuleProxy, sets the button size through the attached
 * PaymentOptions properties, and adds the panel to PaymentMethodsPlaceholder. RegisterAreas and
 * RenderView have empty bodies.
 */
using System.Windows;
using System.Windows.Controls;
using PosTouch.ViewModels.ShoppingCard;

namespace PosTouch.Views.ChildViews.PromotionCoupon
{
    /// <summary>
    /// PromotionCouponPayView.xaml 的交互逻辑
    /// </summary>
    public partial class PromotionCouponPayView : UserControl, IWPFLayout
    {
        public PromotionCouponPayView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 相关的工作台
        /// </summary>
        public IPage CurrentPage { get; set; }

        /// <summary>
        /// 视图定位器
        /// </summary>
        public IViewLocator ViewLocator { get; set; }

        /// <summary>
        /// 注册区域
        /// </summary>
        public void RegisterAreas()
        {
        }

        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {
        }

        /// <summary>
        /// Only a PromotionCouponViewModel is handled; any other view model leaves the placeholder
        /// empty. Each call adds the panel again, with buttons 145 wide and 50 high.
        /// </summary>
        public void ViewBinding(object viewModel)
        {
            if (viewModel is PromotionCouponViewModel)
            {
                var promotionCouponViewModel = viewModel as PromotionCouponViewModel;

                FrameworkElement menuPanel = new FrameworkElement();
                menuPanel = promotionCouponViewModel.PaymentModuleProxy.PaymentMethodsPanel;

                menuPanel.SetValue(PeltaLin.Domain.Objects.PaymentOptions.PaymentMethodButtonWidthProperty, 145.0);
                menuPanel.SetValue(PeltaLin.Domain.Objects.PaymentOptions.PaymentMethodButtonHeightProperty, 50.0);

                this.PaymentMethodsPlaceholder.Children.Add(menuPanel);
            }
        }
    }
}
