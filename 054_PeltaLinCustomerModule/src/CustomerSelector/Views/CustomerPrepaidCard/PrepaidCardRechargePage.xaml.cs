/*
 * Code-behind for a recharge page whose key box, tbKey, can take raw keyboard input. When the box
 * gains keyboard focus and the view model is not in input mode, the page hooks its window
 * procedure and registers for raw keyboard input. It then enables RawInputData, which routes each
 * window message into tbKey; in input mode, raw capture is switched off instead. Loading hands the
 * navigation service to the view model and resets its IC reader. Unloading stops automatic card
 * reading and calls TurnOff to remove the hook and unregister the device. Pressing Enter in the
 * box starts a search.
 */
using PeltaLin.Core;
using PeltaLin.Core.Platform.Windows.RawInput;
using PeltaLin.Domain.Services;
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

namespace PeltaLin.CustomerModule.CustomerSelector.Views.CustomerPrepaidCard
{
    /// <summary>
    /// Interaction logic for PrepaidCardRechargePage.xaml
    /// </summary>
    public partial class PrepaidCardRechargePage : PeltaLin.UIKit.Controls.WindowPage
    {
        /// <summary>
        /// Set on focus in non-input mode and read by TurnOff; it stays null until that happens.
        /// </summary>
        HwndSource _hwndSource;
        HwndSourceHook _hwndSourceHook;

        public PrepaidCardRechargePage()
        {
            this.enableKeyboardInput = true;
            InitializeComponent();
            // One delegate instance is kept so that RemoveHook finds the same hook that AddHook
            // added.
            _hwndSourceHook = new HwndSourceHook(WindowWndProc);
        }

        bool enableKeyboardInput;

        protected override void OnLoaded()
        {
            // Only a PrepaidCardRechargeViewModel data context gets the navigation service and the
            // reader reset; base.OnLoaded runs in either case.
            if( DataContext is PrepaidCardRechargeViewModel )
            {
                var ctx = DataContext as PrepaidCardRechargeViewModel;
                ctx.NavigationWindowService  = this.NavigationWindowService;
                ctx.resetICReader();
            }
            base.OnLoaded();
        }

        protected override void OnUnloaded()
        {
            // Automatic reading stops before TurnOff, and base.OnUnloaded runs last.
            var localService = InstanceFactory.Current.GetInstance<ILocalDeviceServices>();
            localService.StopAutoReadCardNumber();
            TurnOff();
            base.OnUnloaded();
        }

        private void tbKey_GotFocus(object sender, RoutedEventArgs e)
        {
            
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.CloseWindow();
        }

        private void tbKey_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && DataContext is PrepaidCardRechargeViewModel)
            {
                var viewModel = (DataContext as PrepaidCardRechargeViewModel);
                viewModel.doSearch();
            }
        }

        IntPtr WindowWndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {  
            // Every message sent to the window goes to RawInputData with tbKey as its target;
            // returning zero without setting handled leaves normal processing in place.
            RawInputData.Current.ProcessRawInputData(msg, lParam, tbKey);
            return IntPtr.Zero;
        }



        private void tbKey_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (DataContext is PrepaidCardRechargeViewModel)
            {
                var viewModel = (DataContext as PrepaidCardRechargeViewModel);

                var data = RawInputData.Current;
                if (data != null)
                {
                    if (!viewModel.IsInput)
                    {
                        enableKeyboardInput = true;
                        _hwndSource = PresentationSource.FromVisual(this) as HwndSource;
                        if (_hwndSource != null)
                        {
                            // Removing the hook before adding it keeps it attached only once
                            // across repeated focus changes.
                            _hwndSource.RemoveHook(_hwndSourceHook);
                            _hwndSource.AddHook(_hwndSourceHook);
                            RawInputDevice.RegisterDevice(HidUsageAndPage.Keyboard, RawInputDeviceFlags.None, _hwndSource.Handle);
                        }
                        data.EnableGetRawInputData = true;
                    }
                    else
                    {
                        enableKeyboardInput = false;
                        data.EnableGetRawInputData = false;
                    }
                    
                }

                if (enableKeyboardInput)
                    RawInputData.Current.EnableGetRawInputData = true;

                // Reached only when the data context is the view model; otherwise the base handler
                // is not called.
                base.OnGotKeyboardFocus(e);
            }
        }
        public void TurnOff()
        {
            if (_hwndSource != null)
            {
                _hwndSource.RemoveHook(_hwndSourceHook);
            }
            // Unregistration runs even when no hook was ever added.
            RawInputDevice.UnregisterDevice(HidUsageAndPage.Keyboard);
            var data = RawInputData.Current;
            if (data != null)
            {
                enableKeyboardInput = false;
                data.EnableGetRawInputData = false;
            }
        }
    }
}
