/*
 * A WPF control that shows one toggle button per entry in OperateMethodDatas, created from the
 * "PaymentMethodCheckBoxStyle" data template inside RootContainer. Buttons are bound when the
 * control loads and again on every collection change after that. Each rebuild reuses existing
 * children and creates new ones only when there are more entries than children. When the hosting
 * window closes, the collection is cleared. A button click only writes a log entry for the bound
 * payment or refund item.
 */
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// 付款方式列表视图
    /// </summary>
    public partial class FreshMarketPaymentMethodListView : UserControl
    {
        /// <summary>
        /// Looked up on the first build and then reused. If the resource is missing, nothing is
        /// cached and the next build looks it up again.
        /// </summary>
        private DataTemplate _template;

        /// <summary>
        /// 构造函数
        /// </summary>
        public FreshMarketPaymentMethodListView()
        {
            // The collection is created in the constructor and the setter is private, so the
            // property is never null once the control exists.
            OperateMethodDatas = new ObservableCollection<OperateMethodData>();
            OperateMethodDatas.CollectionChanged += OperateMethodDatasCollectionChanged;

            InitializeComponent();

            Loaded += PaymentMethodListView_Loaded;
        }


        /// <summary>
        /// 视图加载时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PaymentMethodListView_Loaded(object sender, RoutedEventArgs e)
        {
            // GetWindow returns null when the control is not hosted in a Window, and then no close
            // handling is attached. Removing the handler before adding it keeps a single
            // subscription if Loaded fires more than once.
            Window window = Window.GetWindow(this);
            if (window != null)
            {
                window.Closed -= Window_Closed;
                window.Closed += Window_Closed;
            }
            // A full build here covers entries added before loading, because change events are
            // ignored until then.
            GenerateButtons(OperateMethodDatas);
        }

        /// <summary>
        /// 支付页关闭时，释放OperateMethodDatas，防止内存溢出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closed(object sender, EventArgs e)
        {
            if (sender is Window window)
            {
                window.Closed -= Window_Closed;
            }
            // Clear raises CollectionChanged, which rebuilds with zero entries if the control
            // still counts as loaded.
            OperateMethodDatas?.Clear();
        }

        /// <summary>
        /// 付款方式数据集
        /// </summary>
        public ObservableCollection<OperateMethodData> OperateMethodDatas { get; private set; }

        private void OperateMethodDatasCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Before loading, RootContainer is not built yet; the Loaded handler does the full
            // build instead.
            if (!IsLoaded)
            {
                return;
            }

            GenerateButtons(OperateMethodDatas);
        }

        /// <summary>
        /// With 5 existing children and 3 entries, children 0–2 are rebound and shown, and 3–4 stay
        /// collapsed with a null DataContext. With 2 children and 4 entries, both are reused and 2
        /// are created. Children are never removed.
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

            // The snapshot is taken with ToList, so children added in the loop below are not part
            // of the indexed list. Children that are not FrameworkElements are skipped.
            var elements = RootContainer.Children.OfType<FrameworkElement>().ToList();

            foreach (var eachElement in elements)
            {
                eachElement.DataContext = null;
                eachElement.Visibility = Visibility.Collapsed;
            }

            for (int index = 0; index < datas.Count(); index++)
            {
                if (index < elements.Count)
                {
                    elements[index].DataContext = datas.ElementAt(index);
                    elements[index].Visibility = Visibility.Visible;
                }
                else
                {
                    // LoadContent builds a new instance of the template's content. If its root is
                    // not a FrameworkElement, the build stops with an exception.
                    FrameworkElement element = _template.LoadContent() as FrameworkElement;
                    if (element == null)
                    {
                        throw new Exception();
                    }

                    element.DataContext = datas.ElementAt(index);
                    element.Visibility = Visibility.Visible;
                    RootContainer.Children.Add(element);
                }
            }
        }

        private void PaymentMethodButtonClick(object sender, RoutedEventArgs e)
        {
            // The button is taken from OriginalSource, but IsChecked below is read from sender. If
            // sender is not a ToggleButton, the tag reads "IsChecked:" with no value.
            var btn = e.OriginalSource as ToggleButton;

            // A payment item is logged with its page mode tag and then returns, so the refund
            // branch only runs for other data.
            var payVM = (btn?.DataContext as OperateMethodData)?.DataSource as PaymentViewModel;
            if (payVM != null)
            {
                Logger.Info(
                    LogBuilder.Create(payVM.PaymentPageViewModel)
                    .AddUIBehavior(GetType().Name + "." + payVM.PaymentName + "按钮", "Click")
                    .AddDescriptionTag("支付按钮")
                    .AddDescriptionTag(payVM.PaymentPageViewModel.UseSinglePaymentMode ? "单一支付" : "组合支付")
                    .AddDescriptionTag(string.Format("IsChecked:{0}", (sender as ToggleButton)?.IsChecked)));

                return;
            }

            var refVM = (btn?.DataContext as OperateMethodData)?.DataSource as RefundViewModel;
            if (refVM != null)
            {
                Logger.Info(
                    LogBuilder.Create(refVM.PaymentPageViewModel)
                    .AddUIBehavior(GetType().Name + "." + refVM.PaymentName + "按钮", "Click")
                    .AddDescriptionTag("退款按钮")
                    .AddDescriptionTag(string.Format("IsChecked:{0}", (sender as ToggleButton)?.IsChecked)));
            }
        }

    }
}
