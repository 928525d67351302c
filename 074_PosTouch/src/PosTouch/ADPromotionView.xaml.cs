/*
 * A WPF user control decides through the bindable ShowADPromotion property whether a promotion
 * banner is visible. The constructor and the close handler both set that property from
 * IsShowADPromotionRequired, which returns false, so the banner stays hidden. Clicking the banner
 * reports a click counter, then opens a web page with Process.Start and logs any exception. Two
 * helpers read services from ObjectsContainer: one checks the checkout payments for the
 * WxPayChannel method type, and one caches the belonger's agent flag in a static field.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch
{
    /// <summary>
    /// ADPromotionView.xaml 的交互逻辑
    /// </summary>
    public partial class ADPromotionView : UserControl
    {
        public ADPromotionView()
        {
            InitializeComponent();
            // Evaluated once per instance, so each new control starts with whatever the check
            // returns at construction time.
            ShowADPromotion = IsShowADPromotionRequired();
        }

        /// <summary>
        /// Defaults to false, so the banner is hidden until a value is set.
        /// </summary>
        public static readonly DependencyProperty ShowADPromotionProperty = DependencyProperty.Register(nameof(ShowADPromotion), typeof(bool), typeof(ADPromotionView), new PropertyMetadata(false));
        public bool ShowADPromotion
        {
            get => (bool)GetValue(ShowADPromotionProperty);
            set => SetValue(ShowADPromotionProperty, value);
        }

        void CloseClick(object sender, RoutedEventArgs e)
        {
            // The flag is static, so clearing it here applies to every instance for the rest of
            // the process.
            _showADPromotionOnSoftwareIsRunning = false;
            ShowADPromotion = IsShowADPromotionRequired();
        }

        void OpenADPromotionWebPageClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // The counter is reported before the page is opened, so if reporting throws, the
                // browser is never launched and the exception is only logged.
                PeltaLin.Domain.Services.DataReportServicesFactory.DataReportService.ReportCounter(PeltaLin.Domain.Objects.DataReportKey.ADPromotionImageClicked, 1);
                // 开启数据上报，上报界面上推广信息的点击情况
                Process.Start("https://promo.example/landing/wxPayChannelPC/");
            }
            catch (Exception ex)
            {
                // Every exception is caught and logged without awaiting the log call, so a failed
                // click never reaches the UI.
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
        }

        bool IsShowADPromotionRequired()
        {
            // 暂时取消显示 AD Promotion
            return false;
        }

        bool ContainsThirdPay()
        {
            // Resolved from the container on every call; the result is true when any checkout
            // payment has the WxPayChannel method type.
            var svc = ObjectsContainer.GetObject<PeltaLin.Domain.Services.IPaymentServices>();
            return svc.GetPayments(PeltaLin.Domain.Objects.PaymentEntrance.Checkout).Any(item => item.PayMethodType == PeltaLin.Domain.Objects.PayMethodType.WxPayChannel);
        }

        /// <summary>
        /// Null means not loaded yet. The first IsAgentUser call fills it, and every instance then
        /// shares the cached value with no locking.
        /// </summary>
        static bool? _isAgentUser = null;
        bool IsAgentUser()
        {
            if (!_isAgentUser.HasValue)
            {
                var belongerInfoSvc = ObjectsContainer.GetObject<IBelongerInfoServices>();
                var belongerInfo = belongerInfoSvc.GetBelongerInfo();
                _isAgentUser = belongerInfo.isAgentUser;
            }
            return _isAgentUser.Value;
        }

        static bool _showADPromotionOnSoftwareIsRunning = true; // 标记并保存推广窗口是否需要显示，启动后首次进入主界面的计算结果不变（避免切换界面时出现宣传图）
    }
}
