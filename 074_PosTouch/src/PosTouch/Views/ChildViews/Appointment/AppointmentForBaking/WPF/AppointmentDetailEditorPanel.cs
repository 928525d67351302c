/*
 * Code-behind for the appointment editor. It mirrors two boolean view-model choices onto paired
 * radio buttons and pushes the user's picks back, and it opens day and time pickers for
 * DateTimePickerTextBox controls. It also runs a web-based delivery address picker: it builds a
 * URL from the current address and remembered coordinates, signs in through ISystemServices to get
 * the page address, injects a bridge script, and waits in a modal WebViewWindow for the page's
 * confirm message. That message sets DeliveryAddress and stores the coordinates in two fields, so
 * the next time the picker opens it starts from the confirmed point.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin;
using PeltaLin.Core.Json;
using PosTouch.ViewModels.Appointment.AppointmentForBaking;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;

namespace PosTouch.Views.ChildViews.Appointment.AppointmentForBaking.WPF
{
    public partial class AppointmentDetailEditorPanel : UserControl
    {
        /// <summary>
        /// Coordinates from the last confirmed pick. Both are null until a confirm arrives, and
        /// they go into the URL only when both hold a value.
        /// </summary>
        private double? addressPickerLng;
        private double? addressPickerLat;
        /// <summary>
        /// True while SyncSelectionState writes IsChecked, so the Checked handlers ignore those
        /// programmatic changes instead of echoing them back to the view model.
        /// </summary>
        private bool isSyncingSelectionState;

        public AppointmentDetailEditorPanel()
        {
            InitializeComponent();
            // Syncing on both Loaded and DataContextChanged keeps the radio buttons correct
            // whichever of the two happens last.
            Loaded += (sender, e) => SyncSelectionState();
            DataContextChanged += (sender, e) => SyncSelectionState();
        }

        private AppointmentDetailViewModel ViewModel
        {
            get { return DataContext as AppointmentDetailViewModel; }
        }

        private void SyncSelectionState()
        {
            if (ViewModel == null)
            {
                return;
            }

            isSyncingSelectionState = true;
            try
            {
                // OrderType false selects the cake order button and true selects the customer
                // order button; OrderTakeType false selects store pickup and true selects
                // delivery.
                CakeOrderRadioButton.IsChecked = !ViewModel.OrderType;
                CustomerOrderRadioButton.IsChecked = ViewModel.OrderType;
                StoreTakeRadioButton.IsChecked = !ViewModel.OrderTakeType;
                DeliveryRadioButton.IsChecked = ViewModel.OrderTakeType;
            }
            finally
            {
                // The flag is reset in finally so that a throwing setter cannot leave all later
                // user clicks ignored.
                isSyncingSelectionState = false;
            }
        }

        /// <summary>
        /// Each of the four Checked handlers writes back the boolean that SyncSelectionState reads
        /// for its button, unless a sync is running or no view model is bound.
        /// </summary>
        private void CakeOrderRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            if (isSyncingSelectionState || ViewModel == null)
            {
                return;
            }

            ViewModel.UpdateOrderType(false);
        }

        private void CustomerOrderRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            if (isSyncingSelectionState || ViewModel == null)
            {
                return;
            }

            ViewModel.UpdateOrderType(true);
        }

        private void StoreTakeRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            if (isSyncingSelectionState || ViewModel == null)
            {
                return;
            }

            ViewModel.UpdateOrderTakeType(false);
        }

        private void DeliveryRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            if (isSyncingSelectionState || ViewModel == null)
            {
                return;
            }

            ViewModel.UpdateOrderTakeType(true);
        }

        private void SearchCustomerButton_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.SearchCustomer();
            }
        }

        private void DateTimePickerTextBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var picker = sender as DateTimePickerTextBox;
            if (picker == null)
            {
                return;
            }

            // The picker's own value is used first; if it is empty, the view model's EndTime is
            // the starting point, and DateTime.Now is used only when no view model is bound.
            var currentDateTime = picker.DateTime ?? (ViewModel == null ? DateTime.Now : ViewModel.EndTime);
            // Only the time of day is taken from the pick: a picker holding day D at 09:00, picked
            // to 14:30, becomes D at 14:30.
            var selectedDateTime = SelectDateTimeService.SelectTime(currentDateTime,
                                                                    DateTimeRange.Hour.All,
                                                                    DateTimeRange.Minute.All,
                                                                    Window.GetWindow(this));
            if (selectedDateTime.HasValue)
            {
                picker.DateTime = currentDateTime.Date.Add(selectedDateTime.Value.TimeOfDay);
            }
        }

        private void DateTimePickerTextBox_MouseDown_1(object sender, MouseButtonEventArgs e)
        {
            var picker = sender as DateTimePickerTextBox;
            if (picker == null)
            {
                return;
            }

            // Uses the same starting point as the time picker, but here the day is replaced and
            // the existing time of day is kept.
            var currentDateTime = picker.DateTime ?? (ViewModel == null ? DateTime.Now : ViewModel.EndTime);
            // The year range comes from CreateBeforeAndAfterYear(10) and all months are allowed; a
            // cancelled dialog returns no value and leaves the picker unchanged.
            var selectedDay = SelectDateTimeService.SelectDay(currentDateTime,
                                                              DateTimeRange.Year.CreateBeforeAndAfterYear(10),
                                                              DateTimeRange.Month.All,
                                                              null,
                                                              Window.GetWindow(this),
                                                              "Theme.DateTimePickerWindow.SelectDayStyle1",
                                                              null);
            if (selectedDay.HasValue)
            {
                picker.DateTime = selectedDay.Value.Date.Add(currentDateTime.TimeOfDay);
            }
        }

        private void OpenAddressPickerButton_Click(object sender, RoutedEventArgs e)
        {
            var webUrl = BuildAddressPickerUrl();
            var address = string.Empty;
            var msg = string.Empty;
            // The sign-in call runs under WaitingWorkerThread.Lock and returns the page address
            // through its out parameter; on a false result the service message, if any, is shown
            // and no browser opens.
            if (!WaitingWorkerThread.Lock("提示", "正在登录，请稍后！", delegate
            {
                var sv = ObjectsContainer.GetObject<ISystemServices>(false);
                return sv.GotoManageSiteWithoutOpenBrowser(out msg, out address, webUrl);
            }, 0, false, true))
            {
                if (!string.IsNullOrWhiteSpace(msg))
                {
                    AppMessageBox.Show(msg, System.Windows.Forms.FormStartPosition.CenterScreen);
                }
                return;
            }

            var webPageInfo = new WebPageInfo(address,
                                              new BrowserWindowSettings
                                              {
                                                  Title = "收货地址".Localize(),
                                                  Width = 1024,
                                                  Height = 768,
                                                  WindowStartupLocation = PeltaLinWindowStartupLocation.CenterScreen,
                                                  WindowState = WindowState.Maximized,
                                                  OwnerHandle = MenuRegisterManager.GetOwnerHandle()
                                              });
            // The bridge script is injected when the document loads so that the page's confirm
            // reaches WebPageInfo_RequestReceived; the lambda captures webPageInfo so the handler
            // can close this same page.
            webPageInfo.DocumentLoadedScript = GetAddressPickerBridgeScript();
            webPageInfo.RequestReceived += (args) => WebPageInfo_RequestReceived(args, webPageInfo);
            var webView = new WebViewWindow(webPageInfo);
            // ShowDialog blocks until the page closes, either by the user or after a handled
            // confirm.
            webView.ShowDialog();
        }

        /// <summary>
        /// Returns the bare base when there is no address and no coordinate; otherwise it adds the
        /// trimmed, escaped address and, when both coordinates exist, lng and lat in invariant
        /// culture, so decimals always use a dot. For the address "A B" with 120.5 and 30.25 it
        /// appends ?address=A%20B&amp;lng=120.5&amp;lat=30.25.
        /// </summary>
        private string BuildAddressPickerUrl()
        {
            var baseUrl = "https://kds-portal.example/app/cake_kds/#/address-picker";
            var currentAddress = ViewModel == null ? string.Empty : (ViewModel.DeliveryAddress ?? string.Empty).Trim();
            if (string.IsNullOrWhiteSpace(currentAddress) && !addressPickerLng.HasValue && !addressPickerLat.HasValue)
            {
                return baseUrl;
            }

            var separator = "?";
            if (!string.IsNullOrWhiteSpace(currentAddress))
            {
                baseUrl += separator + "address=" + Uri.EscapeDataString(currentAddress);
                separator = "&";
            }

            if (addressPickerLng.HasValue && addressPickerLat.HasValue)
            {
                baseUrl += separator + "lng=" + addressPickerLng.Value.ToString(CultureInfo.InvariantCulture);
                // lat always follows lng, so it always takes a fixed "&".
                baseUrl += "&lat=" + addressPickerLat.Value.ToString(CultureInfo.InvariantCulture);
            }

            return baseUrl;
        }

        /// <summary>
        /// The script sets a window flag so that running it again installs nothing. It points
        /// chrome.webview.postMessage and onKdsAmapAddressConfirm at one sender, which wraps a
        /// confirm as an object with type, source, data and a JSON copy in json. The request text
        /// begins with the function name that WebPageInfo_RequestReceived filters on, and send
        /// errors are swallowed.
        /// </summary>
        private string GetAddressPickerBridgeScript()
        {
            return @"
(function () {
    if (window.__peltalinKdsAmapAddressPickerBridge) {
        return;
    }

    window.__peltalinKdsAmapAddressPickerBridge = true;

    function postToClient(message) {
        try {
            var payload = typeof message === 'string' ? message : JSON.stringify(message || {});
            var nativeQuery = window.PeltaLinNativeQuery || window.cefQuery;
            if (nativeQuery) {
                nativeQuery({
                    request: 'KdsAmapAddressPickerMessage\r\n#p#' + payload,
                    onSuccess: function () { },
                    onFailure: function () { }
                });
            }
        } catch (ex) {
        }
    }

    window.chrome = window.chrome || {};
    window.chrome.webview = window.chrome.webview || {};
    window.chrome.webview.postMessage = postToClient;

    window.onKdsAmapAddressConfirm = function (data) {
        postToClient({
            type: 'confirm',
            source: 'KdsAmapAddressPicker',
            data: data || null,
            json: data ? JSON.stringify(data) : ''
        });
    };
})();
";
        }

        private void WebPageInfo_RequestReceived(WebRequestReceivedArgs args, WebPageInfo webPageInfo)
        {
            // Requests for other functions return before the try block, so here they get no
            // callback and are not marked handled.
            if (args == null || args.FunctionName != "KdsAmapAddressPickerMessage")
            {
                return;
            }

            // Once past the name check, the finally block always answers the page with True or
            // False and marks the request handled, even after an early return.
            var handled = false;
            try
            {
                if (args.Arguments == null || args.Arguments.Length == 0)
                {
                    return;
                }

                var message = JsonHelper.ToObjectOrDefault<AddressPickerMessage>(args.Arguments[0]);
                // Source and type must match exactly, using an ordinal, case-sensitive comparison,
                // just as the bridge script writes them.
                if (message == null || !string.Equals(message.source, "KdsAmapAddressPicker", StringComparison.Ordinal)
                    || !string.Equals(message.type, "confirm", StringComparison.Ordinal))
                {
                    return;
                }

                var payload = message.data;
                // The json string is the fallback when data did not deserialize into an object.
                if (payload == null && !string.IsNullOrWhiteSpace(message.json))
                {
                    payload = JsonHelper.ToObjectOrDefault<AddressPickerData>(message.json);
                }

                // address takes priority over name; a pick with neither is ignored, and the page
                // stays open.
                var selectedAddress = payload == null ? string.Empty : payload.address ?? payload.name ?? string.Empty;
                if (string.IsNullOrWhiteSpace(selectedAddress))
                {
                    return;
                }

                // The assignment runs on this control's dispatcher thread through a blocking
                // Invoke, before the coordinates are stored.
                Dispatcher.Invoke(new Action(() =>
                {
                    if (ViewModel != null)
                    {
                        ViewModel.DeliveryAddress = selectedAddress;
                    }
                }));
                // Coordinates are stored even when null, so a pick without them clears the earlier
                // point and BuildAddressPickerUrl leaves out lng and lat next time.
                addressPickerLng = payload == null ? null : payload.lng;
                addressPickerLat = payload == null ? null : payload.lat;
                handled = true;
            }
            finally
            {
                args.DoSuccessCallback(handled.ToString());
                args.Handled = true;
                if (handled && webPageInfo != null)
                {
                    // Only a successful pick closes the page, which ends the ShowDialog in
                    // OpenAddressPickerButton_Click.
                    webPageInfo.CloseWebPage();
                }
            }
        }

        /// <summary>
        /// The lowercase property names match the keys of the object the bridge script posts.
        /// </summary>
        private class AddressPickerMessage
        {
            public string type { get; set; }
            public string source { get; set; }
            public AddressPickerData data { get; set; }
            public string json { get; set; }
        }

        /// <summary>
        /// The shape of the page's confirm data; only address, name, lng and lat are read.
        /// </summary>
        private class AddressPickerData
        {
            public string address { get; set; }
            public string name { get; set; }
            public double? lng { get; set; }
            public double? lat { get; set; }
        }
    }
}
