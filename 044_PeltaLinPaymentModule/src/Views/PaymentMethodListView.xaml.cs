/*
 * A WPF control with the same build logic as the fresh-market list: one template-made toggle
 * button per OperateMethodDatas entry, rebuilt on load and on each later collection change, with
 * the collection cleared when the window closes. A click here also runs the item's SelectCommand
 * and logs the payment or refund. For payment codes 19 and 48, it increments a data-report counter
 * when the context already holds used shopping cards or prepaid cards.
 */
using PeltaLin.Core;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Objects;
namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// PaymentMethodListView.xaml 的交互逻辑
    /// </summary>
    public partial class PaymentMethodListView : UserControl
    {
        /// <summary>
        /// Cached after the first successful FindResource. It stays null, and is retried on the
        /// next build, if the resource is missing.
        /// </summary>
        private DataTemplate _template;

        public PaymentMethodListView()
        {
            // The collection and its handler are set before InitializeComponent. The private
            // setter keeps this one instance for the control's lifetime.
            OperateMethodDatas = new ObservableCollection<OperateMethodData>();
            OperateMethodDatas.CollectionChanged += OperateMethodDatasCollectionChanged;
            InitializeComponent();
            this.Loaded += PaymentMethodListView_Loaded;
        }

        public ObservableCollection<OperateMethodData> OperateMethodDatas { get; private set; }

        private void PaymentMethodListView_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler is detached before it is attached, so repeated Loaded events leave
            // exactly one Closed subscription.
            var window = Window.GetWindow(this);
            if (window != null)
            {
                window.Closed -= Window_Closed;
                window.Closed += Window_Closed;
            }
            // Entries added before loading were skipped by the change handler, so they are bound
            // here.
            GenerateButtons(OperateMethodDatas);
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            var window = sender as Window;
            if (window != null)
            {
                // The handler is detached so the closed window no longer calls into this control.
                window.Closed -= Window_Closed;
            }
            // Clearing raises CollectionChanged, and every button is collapsed if IsLoaded is
            // still true.
            OperateMethodDatas?.Clear();
        }

        private void OperateMethodDatasCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Changes before loading are ignored; the Loaded handler rebuilds from the whole
            // collection.
            if (!this.IsLoaded)
            {
                return;
            }
            GenerateButtons(OperateMethodDatas);
        }

        /// <summary>
        /// 按方式列表复用或创建按钮，多余的按钮隐藏
        /// </summary>
        private void GenerateButtons(IEnumerable<OperateMethodData> datas)
        {
            if (_template == null)
            {
                _template = this.FindResource("PaymentMethodCheckBoxStyle") as DataTemplate;
                if (_template == null)
                {
                    return;
                }
            }

            // OfType skips children that are not FrameworkElements. ToList fixes the set, so
            // buttons appended below are not revisited.
            var existing = RootContainer.Children.OfType<FrameworkElement>().ToList();
            foreach (var element in existing)
            {
                element.DataContext = null;
                element.Visibility = Visibility.Collapsed;
            }

            // The entries are copied once, so counting and indexing in the loop read the same
            // list.
            var items = datas.ToList();
            for (int index = 0; index < items.Count; index++)
            {
                if (index < existing.Count)
                {
                    existing[index].DataContext = items[index];
                    existing[index].Visibility = Visibility.Visible;
                }
                else
                {
                    // Each extra entry gets a fresh copy of the template content. A
                    // non-FrameworkElement root throws before anything is added.
                    var element = _template.LoadContent() as FrameworkElement;
                    if (element == null)
                    {
                        throw new Exception();
                    }
                    element.DataContext = items[index];
                    element.Visibility = Visibility.Visible;
                    RootContainer.Children.Add(element);
                }
            }
        }

        private void PaymentMethodButtonClick(object sender, RoutedEventArgs e)
        {
            var button = e.OriginalSource as ToggleButton;
            var methodData = button?.DataContext as OperateMethodData;
            // The command runs first, with a null parameter, for any bound item, payment or
            // refund. It runs before the logging and the counter checks.
            methodData?.SelectCommand.Execute(null);

            // This is empty when sender is not a ToggleButton or IsChecked is null.
            var checkedText = (sender as ToggleButton)?.IsChecked?.ToString() ?? string.Empty;

            var payment = methodData?.DataSource as PaymentViewModel;
            if (payment != null)
            {
                var builder = LogBuilder.Create(payment.PaymentPageViewModel)
                    .AddUIBehavior(this.GetType().Name + "." + payment.PaymentName + "按钮", "Click")
                    .AddDescriptionTag("支付按钮")
                    .AddDescriptionTag(payment.PaymentPageViewModel.UseSinglePaymentMode ? "单一支付" : "组合支付");
                Logger.Info(builder.AddDescriptionTag(string.Format("IsChecked:{0}", checkedText)));

                // With code 19 and at least one used shopping card, the counter goes up by 1. A
                // null Context or null list makes the == true test false, so nothing is reported.
                if (payment.PaymentCode == 19 && payment.Context?.UsedShoppingCards?.Any() == true)
                {
                    DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.EVENT_SHOPPINGCARDPAYMENT_REPEAT_CLICK, 1);
                    return;
                }
                // The same check applies to code 48 and used prepaid cards; a payment reports at
                // most one counter per click.
                if (payment.PaymentCode == 48 && payment.Context?.UsedPrepaidCards?.Any() == true)
                {
                    DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.EVENT_PREPAIDCARDPAYMENT_REPEAT_CLICK, 1);
                    return;
                }
            }
            else
            {
                // Only reached when the data is not a PaymentViewModel. Refund entries get no page
                // mode tag and no counter.
                var refund = methodData?.DataSource as RefundViewModel;
                if (refund != null)
                {
                    var builder = LogBuilder.Create(refund.PaymentPageViewModel)
                        .AddUIBehavior(this.GetType().Name + "." + refund.PaymentName + "按钮", "Click")
                        .AddDescriptionTag("退款按钮");
                    Logger.Info(builder.AddDescriptionTag(string.Format("IsChecked:{0}", checkedText)));
                }
            }
        }
    }
}
