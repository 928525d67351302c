/*
 * Code-behind for the WPF payment window. The constructor subscribes to a request to open the
 * settings panel, and SetPageData may swap in a different discount-detail template. Loading stops
 * the cost counter, registers hotkeys, schedules an automatic coupon popup and reveals the payment
 * method list. Activation restores keyboard focus and later asks the pay-amount text box to take
 * focus. The registered shortcut list mirrors the view model's HotKeyInfos and is rebuilt whenever
 * they change. The settings view is created on first use and then only shown or hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.PaymentModule.Events;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.ShortcutKey;
using PeltaLin.UIKit.Behaviors;
using PeltaLin.Domain.Services;
using System.Windows.Threading;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// PaymentPage.xaml 的交互逻辑
    /// </summary>
    public partial class PaymentPage : PaymentWindowBase
    {
        PaymentSettingsView _paymentSettingsView;
        private List<ShortcutKeyInfo> _shortcutKeyInfos = new List<ShortcutKeyInfo>();

        public PaymentPage()
        {
            InitializeComponent();
            // A null view model counts as obsolete because of "?? true", so a request that arrives
            // before SetPageData shows nothing.
            EventAggregatorFactory.GetInstance().GetEvent<ShowPaymentSettingsViewEvent>().Subscribe(() =>
            {
                if (!(this.PaymentPageViewModel?.IsObsolete ?? true))
                {
                    ShowPaymentSettingsView();
                }
            });
        }

        public override void SetPageData(PaymentPageViewModel paymentPageViewModel)
        {
            base.SetPageData(paymentPageViewModel);

            // The swap needs both the coupon setting stored as the string "1" and the default
            // entrance; otherwise the template from markup stays.
            if ((ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(PeltaLin.Domain.Objects.SystemSettingKey.EnableCouponForPayment) == "1") &&
                this.PaymentPageViewModel.Entrance == PeltaLin.Domain.Objects.PaymentEntrance.Default)
            {
                // The "as" cast gives null when the resource is missing or of another type, and
                // then the existing template is kept.
                var resource = this.TryFindResource("Internal.PreloadingModule.PaymentDiscountDetailView2") as CacheableContentTemplate;
                if (resource != null)
                {
                    this.PaymentDiscountDetailModule.CacheableContentTemplate = resource;
                }
            }

        }

        public DataReportCostCounter DataReportCostCounter { get; set; }

        protected override void OnLoaded()
        {
            // The counter is stopped before base loading runs, so the time it measures ends when
            // OnLoaded starts.
            DataReportCostCounter?.Stop();
            base.OnLoaded();

            // InitShortcutKeysOnLoaded throws unless IsLoaded is true, so it has to run from this
            // handler.
            this.InitShortcutKeysOnLoaded();

            this.ShowSelectCoupontView();

            // Loaded priority queues the reveal until work already waiting at higher priorities
            // has run, rather than doing it inside the load handler.
            this.Dispatcher?.BeginInvoke(new Action(() =>
            {
                this.PaymentMethodsList.ShowContent = true;
            }), DispatcherPriority.Loaded);
        }

        protected override void OnClosed()
        {
            base.OnClosed();
            // The list content is hidden on close and shown again by the next OnLoaded.
            this.PaymentMethodsList.ShowContent = false;
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            // At Input priority, focus moves to this window only when the focused element belongs
            // to another window or nothing is focused; focus already inside this window is left
            // alone.
            PeltalinApplication.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input,
                () =>
                {
                    if (Keyboard.FocusedElement is UIElement focusControl)
                    {
                        var window = Window.GetWindow(focusControl);
                        if (window != null && window != this)
                        {
                            Keyboard.Focus(this);
                        }
                    }
                    else
                    {
                        Keyboard.Focus(this);
                    }
                });

            // A thread-pool thread waits a fixed 500 ms, then runs the publish synchronously on
            // the UI thread.
            Task.Factory.StartNew(() =>
            {
                //激活窗口完成才处理文本框的聚焦
                Thread.Sleep(500);
                PeltalinApplication.Invoke(System.Windows.Threading.DispatcherPriority.Input,
                                    () =>
                                    {
                                        EventAggregatorFactory.GetInstance().GetEvent<LetTextBoxFocusEvent>().Publish(new LetTextBoxFocusEventArgs()
                                        {
                                            TextBoxId = "PeltaLin.PaymentModule.Events.LetTextBoxFocusEventArgs.PaymentDetailRequestPayAmountTextBox"
                                        });

                                    });
            });
        }

        protected override PaymentViewController GetController()
        {
            return PaymentViewControllerFactory.Create(this.WindowService);
        }

        void InitShortcutKeysOnLoaded()
        {
            if (!this.IsLoaded)
            {
                throw new InvalidOperationException();
            }

            // The old registrations are removed first so reloading does not register the same
            // gestures twice.
            _shortcutKeyInfos.ForEach(o => this.RemoveShortcutKey(o));
            _shortcutKeyInfos.Clear();

            foreach (var item in this.PaymentPageViewModel.PaymentHotKeyViewModel.HotKeyInfos)
            {
                _shortcutKeyInfos.Add(CreateShortcutKeyInfo(item));
            }
            _shortcutKeyInfos.ForEach(o => this.AddShortcutKey(o));

            // Detaching before attaching leaves exactly one handler subscribed however many times
            // the window loads.
            this.PaymentPageViewModel.PaymentHotKeyViewModel.HotKeyInfosChanged -= PaymentHotKeyViewModelHotKeyInfosChangedHandler;
            this.PaymentPageViewModel.PaymentHotKeyViewModel.HotKeyInfosChanged += PaymentHotKeyViewModelHotKeyInfosChangedHandler;
        }

        ShortcutKeyInfo CreateShortcutKeyInfo(HotKeyInfo item)
        {
            return new ShortcutKeyInfo(item.KeyGesture, () =>
            {
                // Only keys without modifiers are checked. A keystroke judged to come from a
                // scanner is dropped so barcode characters do not fire hotkeys, and a null result
                // from the check counts as keyboard input.
                if (item.KeyGesture.Modifiers == default)
                {
                    var isScanningGun = this.PressKeySpeedRecoderBehavior.IsScanningGunInput(item.KeyGesture.Key);
                    if (isScanningGun == true)
                    {
                        return;
                    }
                }

                item.Action?.Invoke();
            });
        }

        private void PaymentHotKeyViewModelHotKeyInfosChangedHandler(object sender, EventArgs e)
        {
            // A missing view model or hotkey model gives an empty list, which clears every
            // shortcut. The copy is a snapshot taken before the work moves to the UI thread.
            var items = this.PaymentPageViewModel?.PaymentHotKeyViewModel?.HotKeyInfos ?? new List<HotKeyInfo>();
            items = new List<HotKeyInfo>(items);
            // Removing and adding shortcuts runs on the UI thread because the change event may be
            // raised elsewhere.
            PeltalinApplication.Invoke(() =>
            {
                _shortcutKeyInfos.ForEach(o => this.RemoveShortcutKey(o));
                _shortcutKeyInfos.Clear();
                foreach (var item in items)
                {
                    _shortcutKeyInfos.Add(CreateShortcutKeyInfo(item));
                }
                _shortcutKeyInfos.ForEach(o => this.AddShortcutKey(o));
            });
        }

        void ShowSelectCoupontView()
        {
            Task.Factory.StartNew(() =>
            {
                // A 1.5 s delay on a background thread before the coupon check.
                Thread.Sleep(1500);

                this.Dispatcher.Invoke(new Action(() =>
                {
                    // The popup opens only when the setting is "1", a customer with a non-zero UId
                    // exists, the window is active, and at least one coupon has EnableUseInOrder
                    // set.
                    if (ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(PeltaLin.Domain.Objects.SystemSettingKey.EnableAutoPopupUseCouponListInPayment) == "1")
                    {
                        var customer = this.PaymentPageViewModel?.Context?.Customer;
                        if (customer != null && customer.UId != 0 && this.IsActive)
                        {
                            if (this.PaymentPageViewModel?.CouponSelectViewModel?.CustomerCouponItems?.Any(o => o.EnableUseInOrder) == true)
                            {
                                this.PaymentPageViewModel?.CouponSelectViewModel?.Select();
                            }
                        }
                    }
                }));
            });
        }


        void ShowPaymentSettingsView()
        {
            // The view is built once. Its close callback only hides it, so later requests show the
            // same instance.
            if (_paymentSettingsView == null)
            {
                _paymentSettingsView = new PaymentSettingsView();
                _paymentSettingsView.CloseCallback = () =>
                {
                    _paymentSettingsView.Hide();
                };
                this.PaymentSettingsPlaceholder.Content = _paymentSettingsView;
            }

            _paymentSettingsView?.Show();
        }
    }
}
