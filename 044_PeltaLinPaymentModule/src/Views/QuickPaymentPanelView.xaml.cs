/*
 * Shows a panel of quick payment and custom coupon buttons and turns clicks or numbered hotkeys
 * into routed events for a parent to handle. UpdatePayments rebuilds Items from
 * QuickPaymentService each time the panel becomes visible or NotSupportedPayments changes. It
 * drops pay methods whose codes are listed and gives each kept entry a hotkey by its displayed
 * position. Loaded binds hotkeys QuickPayment1 to QuickPayment14 to positions 0 to 13 of Items,
 * the same mapping GetActionType uses for labels, so key and label agree. When a pay method's
 * event handler marks the payment successful, a three-second fade-in and fade-out notification
 * popup is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using PeltaLin.PaymentModule.Models;
using PeltaLin.UIKit.Controls;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Persistence;
using PeltaLin.UIKit.ShortcutKey;


namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// Interaction logic for QuickPaymentPanelView.xaml
    /// </summary>
    public partial class QuickPaymentPanelView : UserControl
    {
        /// <summary>
        /// Source of the saved quick-operation selections, the payments and the coupons that
        /// UpdatePayments reads on every rebuild.
        /// </summary>
        private QuickPaymentService _paymentService = new QuickPaymentService();
        /// <summary>
        /// The notification storyboard now running, or null when none is; ShowNotification stops it
        /// before starting a new one.
        /// </summary>
        private Storyboard _storyboard;

        /// <summary>
        /// Read-only dependency property, so only UpdatePayments can replace the list while XAML
        /// can still bind to it.
        /// </summary>
        public static readonly DependencyPropertyKey ItemsPropertyKey = DependencyProperty.RegisterReadOnly("Items", typeof(IEnumerable<QuickPaymentSettingsViewModel.FastOperateItem>), typeof(QuickPaymentPanelView),
            new PropertyMetadata(null));

        /// <summary>
        /// Codes of pay methods to hide; every change re-runs UpdatePayments with the new list.
        /// </summary>
        public static readonly DependencyProperty NotSupportedPaymentsProperty = DependencyProperty.Register("NotSupportedPayments", typeof(IEnumerable<int>), typeof(QuickPaymentPanelView),
          new PropertyMetadata(null, NotSupportedPaymentsPropertyChangedCallback));



        public QuickPaymentPanelView()
        {
            InitializeComponent();
            IsVisibleChanged += QuickPaymentPanelViewIsVisibleChangedHandler;
            Loaded += QuickPaymentPanelView_Loaded;
        }

        private void QuickPaymentPanelView_Loaded(object sender, RoutedEventArgs e)
        {
           
            // Each QuickPaymentN key fires the entry at index N-1, so QuickPayment3 fires the
            // third displayed entry.
            this.AddShortcutKeyPreview(new PeltaLinShortcutKeyInfo(HotKeyActionType.QuickPayment1, () =>
            {
                RaisePayMethodByIndex(0);
            }));
            this.AddShortcutKeyPreview(new PeltaLinShortcutKeyInfo(HotKeyActionType.QuickPayment2, () =>
            {
                RaisePayMethodByIndex(1);
            }));

            this.AddShortcutKeyPreview(new PeltaLinShortcutKeyInfo(HotKeyActionType.QuickPayment3, () =>
            {
                RaisePayMethodByIndex(2);
            }));

            this.AddShortcutKeyPreview(new PeltaLinShortcutKeyInfo(HotKeyActionType.QuickPayment4, () =>
            {
                RaisePayMethodByIndex(3);
            }));

            this.AddShortcutKeyPreview(new PeltaLinShortcutKeyInfo(HotKeyActionType.QuickPayment5, () =>
            {
                RaisePayMethodByIndex(4);
            }));

            this.AddShortcutKeyPreview(new PeltaLinShortcutKeyInfo(HotKeyActionType.QuickPayment6, () =>
            {
                RaisePayMethodByIndex(5);
            }));

            this.AddShortcutKeyPreview(new PeltaLinShortcutKeyInfo(HotKeyActionType.QuickPayment7, () =>
            {
                RaisePayMethodByIndex(6);
            }));

            this.AddShortcutKeyPreview(new PeltaLinShortcutKeyInfo(HotKeyActionType.QuickPayment8, () =>
            {
                RaisePayMethodByIndex(7);
            }));

            this.AddShortcutKeyPreview(new PeltaLinShortcutKeyInfo(HotKeyActionType.QuickPayment9, () =>
            {
                RaisePayMethodByIndex(8);
            }));

            this.AddShortcutKeyPreview(new PeltaLinShortcutKeyInfo(HotKeyActionType.QuickPayment10, () =>
            {
                RaisePayMethodByIndex(9);
            }));

            this.AddShortcutKeyPreview(new PeltaLinShortcutKeyInfo(HotKeyActionType.QuickPayment11, () =>
            {
                RaisePayMethodByIndex(10);
            }));

            this.AddShortcutKeyPreview(new PeltaLinShortcutKeyInfo(HotKeyActionType.QuickPayment12, () =>
            {
                RaisePayMethodByIndex(11);
            }));

            this.AddShortcutKeyPreview(new PeltaLinShortcutKeyInfo(HotKeyActionType.QuickPayment13, () =>
            {
                RaisePayMethodByIndex(12);
            }));

            this.AddShortcutKeyPreview(new PeltaLinShortcutKeyInfo(HotKeyActionType.QuickPayment14, () =>
            {
                RaisePayMethodByIndex(13);
            }));
        }

        /// <summary>
        /// Looks the entry up by position in the current Items; an index past the end does nothing,
        /// so pressing the fifth hotkey while three entries are shown is ignored.
        /// </summary>
        private void RaisePayMethodByIndex(int index)
        {
            if (index < Items.Count())
            {
                var item = Items.ElementAt(index);

                RaiseFastOperateItem(item);
            }
        }

        public IEnumerable<QuickPaymentSettingsViewModel.FastOperateItem> Items
        {
            get { return (IEnumerable<QuickPaymentSettingsViewModel.FastOperateItem>)GetValue(ItemsPropertyKey.DependencyProperty); }
            private set { SetValue(ItemsPropertyKey, value); }
        }

        public IEnumerable<int> NotSupportedPayments
        {
            get { return (IEnumerable<int>)GetValue(NotSupportedPaymentsProperty); }
            set { SetValue(NotSupportedPaymentsProperty, value); }
        }

        private static void NotSupportedPaymentsPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast guards the callback against being raised for any other DependencyObject
            // type.
            var that = d as QuickPaymentPanelView;
            if (that != null)
            {
                that.UpdatePayments(e.NewValue as IEnumerable<int>);
            }
        }

        private void QuickPaymentPanelViewIsVisibleChangedHandler(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Rebuilds on each change to visible so selections saved elsewhere appear when the
            // panel is shown again; this call passes no list, so no pay method is filtered out on
            // this path.
            if (IsVisible)
                UpdatePayments();
        }

        /// <summary>
        /// Builds a fresh list on every call: it reads the selected item keys in order, turns each
        /// into a FastOperateItem using the loaded payments and coupons, and publishes the result
        /// to Items in one assignment.
        /// </summary>
        private void UpdatePayments(IEnumerable<int> notSupportedPayments = null)
        {
            var items = _paymentService.GetSelectedFastOperateItems();
            var payments = _paymentService.GetAllPayments();
            // Keys that start with the custom coupon prefix carry the coupon code after it, so
            // "|CustomCouponInfo|A1" gives "A1"; only those codes are fetched as coupons.
            var customCouponCodes = items.Where(o => o.StartsWith("|CustomCouponInfo|")).Select(o => o.Substring("|CustomCouponInfo|".Length)).ToArray();
            var customCoupons = _paymentService.GetSelectedCoupons(customCouponCodes);
            var fastOperateItems = new List<QuickPaymentSettingsViewModel.FastOperateItem>();
            for (var i = 0; i < items.Count(); i++)
            {
                var item = items.ElementAt(i);
                var fastOperateItem = QuickPaymentSettingsViewModel.FastOperateItem.Create(item, payments, customCoupons);
                // Keys that Create cannot build are skipped and take no hotkey slot.
                if (fastOperateItem != null)
                {
                    var payMethodInfo = fastOperateItem as QuickPaymentSettingsViewModel.PayMethodInfo;
                    // Only pay methods are filtered; coupons and other kinds are always kept, and
                    // a null list keeps everything.
                    if (payMethodInfo == null || notSupportedPayments == null || !notSupportedPayments.Contains(payMethodInfo.Code))
                    {
                        // The hotkey label comes from the entry's position in the displayed
                        // list, so displayed slot 15 and beyond gets None.
                        fastOperateItem.ActionType = GetActionType(fastOperateItems.Count);
                        // The hotkey uses the count taken before this add, so a filtered item
                        // leaves no gap: if the second of three is dropped, the third gets
                        // QuickPayment2, matching the index that Loaded's handlers use.
                        fastOperateItems.Add(fastOperateItem);
                    }
                }
            }

            // Assigning a new list, not changing the old one, raises the property change that
            // bindings need.
            Items = fastOperateItems;
        }


        /// <summary>
        /// Maps a 0-based displayed position to QuickPaymentN with N = index + 1. Positions outside
        /// 0 to 13 get None, so 14 gives None.
        /// </summary>
        private HotKeyActionType GetActionType(int index)
        {
            switch (index)
            {
                case 0:
                    return HotKeyActionType.QuickPayment1;
                case 1:
                    return HotKeyActionType.QuickPayment2;
                case 2:
                    return HotKeyActionType.QuickPayment3;
                case 3:
                    return HotKeyActionType.QuickPayment4;
                case 4:
                    return HotKeyActionType.QuickPayment5;
                case 5:
                    return HotKeyActionType.QuickPayment6;
                case 6:
                    return HotKeyActionType.QuickPayment7;
                case 7:
                    return HotKeyActionType.QuickPayment8;
                case 8:
                    return HotKeyActionType.QuickPayment9;
                case 9:
                    return HotKeyActionType.QuickPayment10;
                case 10:
                    return HotKeyActionType.QuickPayment11;
                case 11:
                    return HotKeyActionType.QuickPayment12;
                case 12:
                    return HotKeyActionType.QuickPayment13;
                case 13:
                    return HotKeyActionType.QuickPayment14;
                default:
                    break;
            }
            return HotKeyActionType.None;
        }

        private void PayMethodClick(object sender, RoutedEventArgs e)
        {
            // The clicked element's DataContext is the entry; anything else becomes null, and
            // RaiseFastOperateItem ignores null.
            RaiseFastOperateItem((sender as FrameworkElement)?.DataContext as QuickPaymentSettingsViewModel.FastOperateItem);
        }

        /// <summary>
        /// Shared by clicks and hotkeys. A pay method raises a QuickPaymentClickEventArgs carrying
        /// its code, and RaiseEvent runs the handlers before it returns, so IsPaymentSuccessful
        /// already holds their answer when checked. A coupon raises a
        /// QuickCustomCouponClickEventArgs and shows no notification; null or other kinds raise
        /// nothing.
        /// </summary>
        private void RaiseFastOperateItem(QuickPaymentSettingsViewModel.FastOperateItem item)
        {
            if (item is QuickPaymentSettingsViewModel.PayMethodInfo)
            {
                var e = new QuickPaymentClickEventArgs(((QuickPaymentSettingsViewModel.PayMethodInfo)item).Code);
                RaiseEvent(e);
                if (e.IsPaymentSuccessful)
                {
                    ShowNotification();
                }
            }
            else if(item is QuickPaymentSettingsViewModel.CustomCouponInfo)
            {
                var e = new QuickCustomCouponClickEventArgs(((QuickPaymentSettingsViewModel.CustomCouponInfo)item).Code);
                RaiseEvent(e);
            }
        }

        private void ShowNotification()
        {
            // Stopping the previous storyboard lets a second successful payment restart the three
            // seconds instead of overlapping two fades.
            _storyboard?.Stop();

            var duration = TimeSpan.FromSeconds(3);
            _storyboard = new Storyboard();
            _storyboard.Duration = duration;
            // Timeline: fade to opacity 1 over the first 500 ms, hold, then start fading to 0 at 3
            // s − 500 ms = 2.5 s.
            var enterTimeSpan = TimeSpan.FromMilliseconds(500);
            var enterAnimation = new DoubleAnimation();
            enterAnimation.To = 1;
            enterAnimation.Duration = enterTimeSpan;
            Storyboard.SetTarget(enterAnimation, NotificationCtrl);
            Storyboard.SetTargetProperty(enterAnimation, new PropertyPath(UIElement.OpacityProperty));
            _storyboard.Children.Add(enterAnimation);
            var leaveTimeSpan = TimeSpan.FromMilliseconds(500);
            var leaveAnimation = new DoubleAnimation();
            leaveAnimation.To = 0;
            leaveAnimation.BeginTime = duration - leaveTimeSpan;
            Storyboard.SetTarget(leaveAnimation, NotificationCtrl);
            Storyboard.SetTargetProperty(leaveAnimation, new PropertyPath(UIElement.OpacityProperty));
            _storyboard.Children.Add(leaveAnimation);
            EventHandler handler = null;
            // On completion it removes the opacity animation so the local value applies again,
            // forces opacity to 0, detaches itself, clears the field so the next call starts
            // fresh, and closes the popup.
            handler = (s, e) =>
            {
                NotificationCtrl.BeginAnimation(UIElement.OpacityProperty, null);
                NotificationCtrl.Opacity = 0;
                _storyboard.Completed -= handler;
                _storyboard = null;
                NotificationPopup.IsOpen = false;
            };
            _storyboard.Completed -= handler;
            _storyboard.Completed += handler;
            
            // The popup opens before the storyboard begins, so the fade-in shows from its first
            // frame.
            NotificationPopup.IsOpen = true;
            _storyboard.Begin();
        }
    }
}
