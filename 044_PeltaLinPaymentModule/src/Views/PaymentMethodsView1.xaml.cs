/*
 * Code-behind for the payment and refund method button list. The constructor fixes the layout at
 * two columns with 8-unit spacing and 160×40 buttons. A colour dictionary is merged only while
 * refund methods exist. While the view is loaded, and only for one industry version, the page view
 * model's hotkeys are registered as window-level shortcuts. They are re-registered when
 * DataContext changes, rebuilt when the hotkey list changes, and removed on unload. A button click
 * logs the action and runs the entry's SelectCommand, except for one scan-code payment type
 * entered from the quick menu.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.CodeDom.Compiler;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.TextFormatting;
using System.Windows.Markup;
using PeltaLin.UIKit.Controls;
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit;
using PeltaLin.PaymentModule.Implementations;
using PeltaLin.PaymentModule.Properties;
using PeltaLin.UIKit.ShortcutKey;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    ///     PaymentMethodsView1.xaml 的交互逻辑
    /// </summary>
    public partial class PaymentMethodsView1 : OperateMethodsViewBase
    {
        private readonly List<ShortcutKeyInfo> _shortcutKeyInfos = new List<ShortcutKeyInfo>();
        // 在CDS分离页面在没有合并的情况下会出现样式资源无法识别的情况，完成资源文件加载
        private readonly ResourceDictionary _resource;

        public PaymentMethodsView1()
        {
            // Local values for the attached layout properties, set before InitializeComponent
            // builds the markup.
            SetValue(PaymentOptions.RowSpacingProperty, 8d);
            SetValue(PaymentOptions.ColumnSpacingProperty, 8d);
            SetValue(PaymentOptions.ColumnsProperty, 2);
            SetValue(PaymentOptions.PaymentMethodButtonWidthProperty, 160d);
            SetValue(PaymentOptions.PaymentMethodButtonHeightProperty, 40d);

            InitializeComponent();
            
            _resource = new ResourceDictionary
                {
                    Source =
                        new Uri("pack://application:,,,/PeltaLin.PaymentModule;component/Views/PaymentDetail/Colors.xaml",
                            UriKind.Absolute)
                };

            Loaded += PaymentMethodsView1Loaded;
            Unloaded += PaymentMethodsView1Unloaded;
            DataContextChanged += PaymentMethodsView1DataContextChanged;
        }

        protected override void OnOperateMethodDatasUpdated(ObservableCollection<OperateMethodData> operateMethodDatas)
        {
            // Removing first stops repeated updates from merging the same dictionary twice;
            // removing a dictionary that isn't merged has no effect.
            Resources.MergedDictionaries.Remove(_resource);

            if (RefundMethods != null && RefundMethods.Any())
            {
                Resources.MergedDictionaries.Add(_resource);
            }

            base.OnOperateMethodDatasUpdated(operateMethodDatas);
        }

        private void PaymentMethodsView1Loaded(object sender, RoutedEventArgs e)
        {
            RegisterShortcutKeys();
        }

        private void PaymentMethodsView1Unloaded(object sender, RoutedEventArgs e)
        {
            UnregisterShortcutKeys();
        }

        private void PaymentMethodsView1DataContextChanged(object sender,
            DependencyPropertyChangedEventArgs e)
        {
            if (IsLoaded)
            {
                RegisterShortcutKeys();
            }
        }

        private Window _shortcutKeyOwner;
        /// <summary>
        /// Always clears earlier registrations first. It then stops, with nothing registered, if
        /// the industry version differs, the DataContext is not a PaymentPageViewModel, it has no
        /// hotkey view model, or there is no window.
        /// </summary>
        private void RegisterShortcutKeys()
        {
            UnregisterShortcutKeys();

            if (PosClientContext.IndustryVersion != IndustryVersion.通用鲁大师版)
            {
                return;
            }

            var paymentHotKeyViewModel =
                (DataContext as PaymentPageViewModel)?.PaymentHotKeyViewModel;
            if (paymentHotKeyViewModel == null)
            {
                return;
            }

            _shortcutKeyOwner = Window.GetWindow(this);
            if (_shortcutKeyOwner == null)
            {
                return;
            }

            // A null HotKeyInfos is treated as an empty list.
            foreach (var item in paymentHotKeyViewModel.HotKeyInfos ?? Enumerable.Empty<HotKeyInfo>())
            {
                _shortcutKeyInfos.Add(CreateShortcutKeyInfo(item));
            }

            _shortcutKeyInfos.ForEach(o => _shortcutKeyOwner.AddShortcutKeyPreview(o));

            // The view model is stored so UnregisterShortcutKeys can detach. The -= before +=
            // keeps the subscription single.
            _paymentHotKeyViewModel = paymentHotKeyViewModel;
            _paymentHotKeyViewModel.HotKeyInfosChanged -= PaymentHotKeyViewModelHotKeyInfosChangedHandler;
            _paymentHotKeyViewModel.HotKeyInfosChanged += PaymentHotKeyViewModelHotKeyInfosChangedHandler;
        }

        /// <summary>
        /// Stops listening for hotkey changes, removes each shortcut from the stored window, then
        /// empties the list. When nothing is registered it only clears the empty list.
        /// </summary>
        private void UnregisterShortcutKeys()
        {
            if (_paymentHotKeyViewModel != null)
            {
                _paymentHotKeyViewModel.HotKeyInfosChanged -= PaymentHotKeyViewModelHotKeyInfosChangedHandler;
                _paymentHotKeyViewModel = null;
            }

            if (_shortcutKeyOwner != null)
            {
                _shortcutKeyInfos.ForEach(o => _shortcutKeyOwner.RemoveShortcutKeyPreview(o));
                _shortcutKeyOwner = null;
            }
            
            _shortcutKeyInfos.Clear();
        }

        private ShortcutKeyInfo CreateShortcutKeyInfo(HotKeyInfo item)
        {
            // Action is read each time the key is pressed, so a null Action makes the key do
            // nothing.
            return new ShortcutKeyInfo(item.KeyGesture, () => item.Action?.Invoke());
        }

        private PaymentHotKeyViewModel _paymentHotKeyViewModel;
        private void PaymentHotKeyViewModelHotKeyInfosChangedHandler(object sender, EventArgs e)
        {
            // The list is copied on the raising thread before the rebuild is handed to
            // PeltalinApplication.Invoke. If the view was unregistered in the meantime, the null
            // owner check skips the rebuild.
            var hotKeyInfos = _paymentHotKeyViewModel?.HotKeyInfos?.ToList() ?? new List<HotKeyInfo>();
            PeltalinApplication.Invoke(() =>
                                         {
                                             if (_shortcutKeyOwner == null)
                                             {
                                                 return;
                                             }

                                             _shortcutKeyInfos.ForEach(o => _shortcutKeyOwner.RemoveShortcutKeyPreview(o));
                                             _shortcutKeyInfos.Clear();
                                             foreach (var item in hotKeyInfos)
                                             {
                                                 _shortcutKeyInfos.Add(CreateShortcutKeyInfo(item));
                                             }

                                             _shortcutKeyInfos.ForEach(o => _shortcutKeyOwner.AddShortcutKeyPreview(o));
                                         });
        }

        /// <summary>
        /// The entry is found through the button's DataContext and its source is logged as a
        /// payment or a refund. From the quick-menu entrance, a ThirdPayPosScanCode payment shows a
        /// localized message and is not selected; every other entry runs its SelectCommand.
        /// </summary>
        private void PaymentMethodButtonClick(object sender, RoutedEventArgs e)
        {
            var button = sender as ToggleButton;
            var operateMethodData = button?.DataContext as OperateMethodData;
            if (operateMethodData == null) { return; }

            var paymentViewModel = operateMethodData.DataSource as PaymentViewModel;
            if (paymentViewModel != null)
            {
                Logger.Info(
                    LogBuilder.Create(paymentViewModel.PaymentPageViewModel)
                        .AddUIBehavior($"{GetType().Name}.{paymentViewModel.PaymentName}按钮", "Click")
                        .AddDescriptionTag("支付按钮")
                        .AddDescriptionTag(paymentViewModel.PaymentPageViewModel.UseSinglePaymentMode ? "单一支付" : "组合支付"));

                if (paymentViewModel.PaymentPageViewModel.Entrance == PaymentEntrance.快捷菜单)
                {
                    if ((paymentViewModel as ThirdPayPosScanCodePaymentViewModel)?.Payment is ThirdPayPosScanCode)
                    {
                        paymentViewModel.PaymentPageViewModel.Controller.ShowMessage(
                            LocalizeExtensions.Localize("当前支付通道需升级，请联系400-000-0000", "PeltaLin.PaymentModule"));
                        return;
                    }
                }
            }
            else
            {
                var refundViewModel = operateMethodData.DataSource as RefundViewModel;
                if (refundViewModel != null)
                {
                    Logger.Info(
                        LogBuilder.Create(refundViewModel.PaymentPageViewModel)
                            .AddUIBehavior($"{GetType().Name}.{refundViewModel.PaymentName}按钮", "Click")
                            .AddDescriptionTag("退款按钮"));
                }
            }

            operateMethodData.SelectCommand.Execute(null);
        }
    }
}
