/*
 * Shows one toggle button for each item in OperateMethodDatas inside a FlowPanel. Existing buttons
 * are reused, and new ones are created from the PaymentMethodCheckBoxStyle template only when more
 * are needed. Buttons are rebuilt when the control loads, when the panel loads, and on every
 * collection change after load; when the owner window closes, the collection is cleared. After
 * each rebuild, a deferred layout check sets NeedMore when the last bound button ends outside the
 * panel. A click runs the item's SelectCommand, then logs it as a payment or refund click and may
 * report a data counter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule.Views
{
    public partial class PaymentMethodListView2 : UserControl
    {
        /// <summary>
        /// Compared with PaymentViewModel.PaymentCode in the click handler to choose which
        /// data-report counter is raised.
        /// </summary>
        private const int ShoppingCardPaymentCode = 19;
        private const int PrepaidCardPaymentCode = 48;

        public PaymentMethodListView2()
            : base()
        {
            // Created and subscribed before InitializeComponent, so the collection is never null
            // when any handler later calls GenerateButtons.
            OperateMethodDatas = new ObservableCollection<OperateMethodData>();
            OperateMethodDatas.CollectionChanged += OperateMethodDatasCollectionChanged;
            this.InitializeComponent();
            this.Loaded += PaymentMethodListView_Loaded;
        }

        /// <summary>
        /// Defaults to false and is written only by GenerateButtons after it measures whether the
        /// buttons overflow.
        /// </summary>
        public static readonly DependencyProperty NeedMoreProperty =
            DependencyProperty.Register("NeedMore", typeof (bool), typeof (PaymentMethodListView2), new PropertyMetadata(false));

        public bool NeedMore
        {
            get { return (bool) GetValue(NeedMoreProperty); }
            set { SetValue(NeedMoreProperty, value); }
        }

        private void PaymentMethodListView_Loaded(object sender, RoutedEventArgs e)
        {
            var ownerWindow = Window.GetWindow(this);
            if (ownerWindow != null)
            {
                // Removing before adding keeps one subscription when Loaded fires more than once
                // for the same window.
                ownerWindow.Closed -= Window_Closed;
                ownerWindow.Closed += Window_Closed;
            }
            GenerateButtons(OperateMethodDatas);
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            var ownerWindow = sender as Window;
            if (ownerWindow != null)
            {
                ownerWindow.Closed -= Window_Closed;
            }
            // Clearing raises CollectionChanged, so a still-loaded control rebuilds with no items:
            // every button collapses and NeedMore becomes false.
            OperateMethodDatas?.Clear();
        }

        public ObservableCollection<OperateMethodData> OperateMethodDatas { get; private set; }

        private void OperateMethodDatasCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Changes made before load are skipped, because the Loaded handler builds from the
            // whole collection anyway.
            if (IsLoaded)
            {
                this.GenerateButtons(this.OperateMethodDatas);
            }
        }

        private void GenerateButtons(IEnumerable<OperateMethodData> datas)
        {
            // RootContainer is set only by RootContainerLoadedHandler, so nothing is built until
            // the panel has loaded.
            if (RootContainer == null)
            {
                return;
            }
            if (_template == null)
            {
                // The template is looked up once and cached in _template; the null check covers a
                // resource that isn't a DataTemplate.
                _template = FindResource("PaymentMethodCheckBoxStyle") as DataTemplate;
                if (_template == null)
                {
                    return;
                }
            }

            // 已经存在的所有按钮
            var oldElements = RootContainer.Children.OfType<FrameworkElement>()
                                           .Where(o => RootContainer.FixedChildren?.Contains(o) != true)
                                           .ToList();
            // Hiding and unbinding every non-fixed child first means surplus buttons stay
            // collapsed rather than being removed. For example, with 5 old buttons and 3 items,
            // the first 3 are rebound and shown and the last 2 stay collapsed with no DataContext.
            foreach (var oldElement in oldElements)
            {
                oldElement.Visibility = Visibility.Collapsed;
                oldElement.DataContext = null;
            }

            for (int i = 0; i < datas.Count(); i++)

            {
                if (i < oldElements.Count()) // 按钮可循环利用的情况
                {
                    oldElements[i].DataContext = datas.ElementAt(i);
                    oldElements[i].Visibility = Visibility.Visible;
                }
                else // 需要按钮数量大于当前缓存数量的情况
                {
                    // LoadContent builds a fresh element tree each call; a template whose root
                    // isn't a FrameworkElement stops the rebuild with an exception.
                    var element = this._template.LoadContent() as FrameworkElement;
                    if (element == null)
                    {
                        throw new Exception();
                    }
                    element.DataContext = datas.ElementAt(i);
                    element.Visibility = Visibility.Visible;
                    RootContainer.Children.Add(element); // 加到FlowPanel的孩子中
                }
            }
            // Collapsed buttons have a null DataContext, so this finds the last shown button whose
            // item has a DataSource.
            var lastButton = RootContainer.Children.OfType<FrameworkElement>()
                                          .Where(o => RootContainer.FixedChildren?.Contains(o) != true)
                                          .ToList()
                                          .LastOrDefault(o => (o.DataContext as OperateMethodData)?.DataSource != null);
            if (lastButton != null)
            {
                // Deferred to Loaded priority so layout has run and RenderSize and TranslatePoint
                // reflect the newly shown buttons.
                PeltalinApplication.BeginInvoke(() =>
                {
                    // This is the button's bottom-right corner in panel coordinates. For example,
                    // in a 400×100 panel, a corner at (380,130) has Y above 100, so NeedMore
                    // becomes true.
                    var p = lastButton.TranslatePoint(new Point(lastButton.RenderSize.Width, lastButton.RenderSize.Height), RootContainer);
                    if (p.X < 0
                        || p.X > RootContainer.RenderSize.Width
                        || p.Y > RootContainer.RenderSize.Height
                        || p.Y < 0)
                    {
                        NeedMore = true;
                        return;
                    }
                    NeedMore = false;
                }, DispatcherPriority.Loaded);
            }
            else
            {
                // With no bound button, nothing can overflow.
                NeedMore = false;
            }
        }

        private void PaymentMethodButtonClick(object sender, RoutedEventArgs e)
        {
            // OriginalSource gives the clicked toggle button; its item's SelectCommand runs before
            // any logging, for payment and refund items alike.
            var button = e.OriginalSource as ToggleButton;
            (button?.DataContext as OperateMethodData)?.SelectCommand.Execute(null);

            // 有两种情况，支付的情况是支付的viewmodel，退款时是退款的
            var paymentViewModel = (button?.DataContext as OperateMethodData)?.DataSource as PaymentViewModel; // 因为分为两种情况“支付”和“退款”统一处理会报空异常
            if (paymentViewModel != null)
            {
                Logger.Info(LogBuilder.Create(paymentViewModel.PaymentPageViewModel)
                                      .AddUIBehavior($"{this.GetType().Name}.{paymentViewModel.PaymentName}按钮", "Click")
                                      .AddDescriptionTag($"支付按钮")
                                      .AddDescriptionTag(paymentViewModel.PaymentPageViewModel.UseSinglePaymentMode ? "单一支付" : "组合支付")
                                      .AddDescriptionTag($"IsChecked:{(sender as ToggleButton)?.IsChecked?.ToString() ?? string.Empty}"));

                // A payment code equal to ShoppingCardPaymentCode, with at least one entry in the
                // context's UsedShoppingCards, reports a ChosenShoppingCardRelevance count of 1.
                if (paymentViewModel.PaymentCode == ShoppingCardPaymentCode
                    && paymentViewModel?.Context?.UsedShoppingCards?.Any() == true)
                {
                    DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.ChosenShoppingCardRelevance, 1);
                    return;
                }

                // Likewise, PrepaidCardPaymentCode with any UsedPrepaidCards reports
                // ChosenPrepaidCardRelevance once.
                if (paymentViewModel.PaymentCode == PrepaidCardPaymentCode
                    && paymentViewModel?.Context?.UsedPrepaidCards?.Any() == true)
                {
                    DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.ChosenPrepaidCardRelevance, 1);
                    return;
                }
            }
            else
            {
                // Refund items are only logged; no counter is reported for them.
                var refundViewModel = (button?.DataContext as OperateMethodData)?.DataSource as RefundViewModel;
                if (refundViewModel != null)
                {
                    Logger.Info(LogBuilder.Create(refundViewModel.PaymentPageViewModel)
                                          .AddUIBehavior($"{this.GetType().Name}.{refundViewModel.PaymentName}按钮", "Click")
                                          .AddDescriptionTag($"退款按钮")
                                          .AddDescriptionTag($"IsChecked:{(sender as ToggleButton)?.IsChecked?.ToString() ?? string.Empty}"));
                }
            }
        }

        private void RootContainerLoadedHandler(object sender, RoutedEventArgs e)
        {
            // The panel comes from the event sender; any UIElement set as this control's Content
            // becomes the panel's only fixed child, which GenerateButtons never hides or reuses.
            this.RootContainer = sender as FlowPanel;
            if (Content is UIElement)
            {
                var element = Content as UIElement;
                // Content is cleared so the element is detached from this control before it is
                // handed to the panel.
                this.Content = null;
                this.RootContainer.FixedChildren = new ObservableCollection<UIElement> {element};
            }
            GenerateButtons(OperateMethodDatas);
        }

        /// <summary>
        /// Assigned only in RootContainerLoadedHandler; stays null until then.
        /// </summary>
        private FlowPanel RootContainer;
        /// <summary>
        /// Cached by GenerateButtons after the first successful resource lookup.
        /// </summary>
        private DataTemplate _template;
    }
}
