/*
 * Hosts the baking appointment list: a data grid whose column layout each cashier can change,
 * paging as the list is scrolled, and windows for detail, reuse, template and delivery tracking.
 * On load, the grid's columns are turned into a list of settings and sent through a column-setting
 * event. The result decides which columns show and in what order. A click on the index column
 * header raises the same event again with a dialog. The grid's inner ScrollViewer is hooked after
 * layout to load the next page. Double-click, double-tap and the reuse button share one flag, so
 * only one detail open runs at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels.Appointment.AppointmentForBaking;
using WinFormsStartPosition = System.Windows.Forms.FormStartPosition;

namespace PosTouch.Views.ChildViews.Appointment.AppointmentForBaking.WPF
{
    public partial class AppointmentListWindow : WindowEx
    {
        /// <summary>
        /// ApplyTagValue must run after ViewModel is assigned, because it writes StoreOrderType on
        /// it. The Unloaded handler undoes the scroll hook made from Loaded.
        /// </summary>
        public AppointmentListWindow(string tagValue = null) {
            InitializeComponent();
            ViewModel = new AppointmentViewModel();
            DataContext = ViewModel;
            ApplyTagValue(tagValue);
            Loaded += AppointmentListWindow_Loaded;
            Unloaded += AppointmentListWindow_Unloaded;
        }

        public AppointmentViewModel ViewModel { get; }

        /// <summary>
        /// Shared by the double-click, double-tap and reuse paths, so a second request is dropped
        /// while one open is still running.
        /// </summary>
        private bool isOpeningAppointmentDetail;
        /// <summary>
        /// Set while a page load runs, so the ScrollChanged events it raises cannot start another
        /// load.
        /// </summary>
        private bool isLoadingMoreAppointments;
        /// <summary>
        /// Kept so the same instance can be unhooked on Unloaded or before it is hooked again.
        /// </summary>
        private ScrollViewer appointmentDataGridScrollViewer;
        /// <summary>
        /// The appointment and time of the last touch-down on a row. A second touch on the same
        /// appointment within the system double-click time counts as a double tap.
        /// </summary>
        private long lastTouchAppointmentUid;
        private DateTime lastTouchDownTime = DateTime.MinValue;
        /// <summary>
        /// Current column layout in display order. It is null until InitializeCustomColumns runs on
        /// Loaded, and ApplyCustomColumns reads it.
        /// </summary>
        private List<PeltaLin.Domain.Events.CustomGridColumnSettingItem> customColumnSettings;

        /// <summary>
        /// Only the "CrossStorePickup" tag changes anything. Any other tag, or a missing setting
        /// repository, leaves StoreOrderType at the view model's own value.
        /// </summary>
        private void ApplyTagValue(string tagValue) {
            if (tagValue != "CrossStorePickup") {
                return;
            }

            var settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            if (settingRepository == null) {
                return;
            }

            // A missing setting is read as "1", which gives order type 2. Any other stored value
            // gives 1.
            if (settingRepository.GetValue(SystemSettingKey.IfCanPreBookCrossStorePickup_Int, "1") == "1") {
                ViewModel.StoreOrderType = 2;
            }
            else {
                ViewModel.StoreOrderType = 1;
            }
        }

        /// <summary>
        /// The ScrollViewer exists only once the grid's template has been applied. The lookup is
        /// therefore queued at Loaded priority, not run right away.
        /// </summary>
        private void AppointmentListWindow_Loaded(object sender, RoutedEventArgs e) {
            InitializeCustomColumns();
            // Columns must be read first, and only then can the layout be applied.
            Dispatcher.BeginInvoke((Action)AttachAppointmentListScrollViewer,
                System.Windows.Threading.DispatcherPriority.Loaded);
        }

        /// <summary>
        /// Builds the default layout from the grid's columns and offers it to the column-setting
        /// event without a dialog. The event's handlers may replace it. Whatever list is left in
        /// args.Settings becomes the layout that is applied.
        /// </summary>
        private void InitializeCustomColumns() {
            List<DataGridColumn> allColumns = AppointmentDataGrid.Columns.Cast<DataGridColumn>().ToList();
            // The reordering changes only this list, which is the default order sent out. For
            // example, [Index, A, B, Status, Logistics, Reuse] becomes [Index, Reuse, Status,
            // Logistics, A, B]. With three or fewer columns the list keeps the grid's order.
            if (allColumns.Count > 3) {
                // 将“操作”和“状态”列移到序号列之后。
                DataGridColumn reuseColumn = allColumns[allColumns.Count - 1];
                DataGridColumn logisticsOrderStatusColumn = allColumns[allColumns.Count - 2];
                DataGridColumn appointmentStatusColumn = allColumns[allColumns.Count - 3];

                // Remove and Insert act on the local copy from ToList, not on the grid's Columns
                // collection.
                allColumns.Remove(reuseColumn);
                allColumns.Remove(logisticsOrderStatusColumn);
                allColumns.Remove(appointmentStatusColumn);
                allColumns.Insert(1, reuseColumn);
                allColumns.Insert(2, appointmentStatusColumn);
                allColumns.Insert(3, logisticsOrderStatusColumn);
            }

            // Every column except the index column is keyed by its header text, so FindColumn can
            // match it later. The index column gets the fixed name "__Index", is marked required,
            // and keeps its visibility state.
            var settings = new List<PeltaLin.Domain.Events.CustomGridColumnSettingItem>();
            foreach (DataGridColumn column in allColumns) {
                bool isIndex = object.ReferenceEquals(column, IndexColumn);
                settings.Add(new PeltaLin.Domain.Events.CustomGridColumnSettingItem {
                    Name = isIndex ? "__Index" : column.Header.ToString(),
                    Caption = isIndex ? "序号".Localize() : column.Header.ToString(),
                    IsVisible = column.Visibility == Visibility.Visible,
                    IsRequired = isIndex
                });
            }

            // ShowWindow false asks for the layout with no user interaction.
            var args = new PeltaLin.Domain.Events.CustomGridColumnSettingEventArgs {
                SettingKey = GetCustomColumnSettingKey(),
                Settings = settings,
                ShowWindow = false
            };
            PeltaLin.Domain.Events.CustomGridColumnSettingEvent.Current.RaiseEvent(args);
            // The list is taken from args, not from the local variable, so any replacement made by
            // a handler is used.
            customColumnSettings = args.Settings;
            ApplyCustomColumns();
        }

        /// <summary>
        /// The cashier's UId is part of the key, so each cashier has a separate column layout.
        /// </summary>
        private string GetCustomColumnSettingKey() {
            return "BakingAppointmentColumns_" + Cashier.Current.UId;
        }

        /// <summary>
        /// Matches by header text and returns the first column whose header matches. Columns with a
        /// null header never match. Returns null when nothing matches.
        /// </summary>
        private DataGridColumn FindColumn(string name) {
            if (name == "__Index") {
                return IndexColumn;
            }

            return AppointmentDataGrid.Columns.FirstOrDefault(column => column.Header != null && column.Header.ToString() == name);
        }

        /// <summary>
        /// The index column is always visible, 48 wide and shown first, whatever the settings say.
        /// </summary>
        private void ApplyCustomColumns() {
            DataGridColumn indexColumn = IndexColumn;
            indexColumn.Visibility = Visibility.Visible;
            indexColumn.Width = new DataGridLength(48);
            indexColumn.DisplayIndex = 0;

            // Each remaining setting is placed in list order from display index 1. Names that
            // match no column are skipped and use up no index. So settings [X, A, B], where X
            // matches nothing, put A at 1 and B at 2.
            int displayIndex = 1;
            foreach (PeltaLin.Domain.Events.CustomGridColumnSettingItem setting in customColumnSettings.Where(item => item.Name != "__Index")) {
                DataGridColumn column = FindColumn(setting.Name);
                // A saved layout can name a column whose header text no longer exists.
                if (column == null) {
                    continue;
                }

                column.Visibility = setting.IsVisible ? Visibility.Visible : Visibility.Collapsed;
                column.DisplayIndex = displayIndex++;
            }
        }

        /// <summary>
        /// Only a left click released on the index column's header opens the layout dialog. Clicks
        /// on other headers or on cells are left alone.
        /// </summary>
        private void AppointmentDataGrid_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var header = FindParent<DataGridColumnHeader>(e.OriginalSource as DependencyObject);
            if (header == null || !object.ReferenceEquals(header.Column, IndexColumn)) {
                return;
            }

            ShowCustomColumnSetting();
            // Handled here in the preview phase, so the button-up does not go on to the header.
            e.Handled = true;
        }

        /// <summary>
        /// Same event as on load, but with ShowWindow true and this window as owner, so a handler
        /// can show the dialog.
        /// </summary>
        private void ShowCustomColumnSetting() {
            var args = new PeltaLin.Domain.Events.CustomGridColumnSettingEventArgs {
                SettingKey = GetCustomColumnSettingKey(),
                Settings = customColumnSettings,
                ShowWindow = true,
                OwnerWindow = this
            };
            PeltaLin.Domain.Events.CustomGridColumnSettingEvent.Current.RaiseEvent(args);
            // A cancelled or closed dialog leaves the current layout as it was.
            if (args.DialogResult == true) {
                customColumnSettings = args.Settings;
                ApplyCustomColumns();
            }
        }

        private void AppointmentListWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            DetachAppointmentListScrollViewer();
        }

        private void AttachAppointmentListScrollViewer()
        {
            // The old subscription is removed first, so a repeated Loaded does not attach the
            // handler twice.
            if (appointmentDataGridScrollViewer != null) {
                appointmentDataGridScrollViewer.ScrollChanged -= AppointmentDataGridScrollViewer_ScrollChanged;
            }

            appointmentDataGridScrollViewer = FindVisualChild<ScrollViewer>(AppointmentDataGrid);
            if (appointmentDataGridScrollViewer != null) {
                appointmentDataGridScrollViewer.ScrollChanged += AppointmentDataGridScrollViewer_ScrollChanged;
            }
        }

        private void DetachAppointmentListScrollViewer()
        {
            if (appointmentDataGridScrollViewer == null) {
                return;
            }

            appointmentDataGridScrollViewer.ScrollChanged -= AppointmentDataGridScrollViewer_ScrollChanged;
            appointmentDataGridScrollViewer = null;
        }

        /// <summary>
        /// Loads the next page when the user scrolls down to the bottom.
        /// </summary>
        private void AppointmentDataGridScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Ignores events during a load, when scrolling up or not moving, and when the content
            // height changed. Rows added by a load change the extent, so they cannot trigger
            // another load by themselves.
            if (isLoadingMoreAppointments || e.VerticalChange <= 0 || e.ExtentHeightChange != 0) {
                return;
            }

            // Bottom test with a 1-pixel tolerance. Offset 400 with viewport 300 reaches 700,
            // which is not below 700.5 - 1, so a load starts. With an extent of 800 it returns.
            if (e.VerticalOffset + e.ViewportHeight < e.ExtentHeight - 1) {
                return;
            }

            // The finally block clears the flag even if the query throws.
            isLoadingMoreAppointments = true;
            try {
                IMessageController messageController = InstanceFactory.Current.GetInstance<IMessageController>();
                messageController.LoadingWindow("系统正在加载预订单信息，请稍后...".Localize(), () => {
                    ViewModel?.QueryAppointmentByPage();
                    return true;
                });
            }
            finally {
                isLoadingMoreAppointments = false;
            }
        }

        private void DateTimePickerTextBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DateTimePickerTextBox picker = sender as DateTimePickerTextBox;
            if (picker == null) {
                return;
            }

            // A null or MinValue date opens the picker on the current time.
            DateTime? currentValue = !picker.DateTime.HasValue || picker.DateTime == DateTime.MinValue ? DateTime.Now : picker.DateTime;
            // The selectable years run from ten years before to ten years after, with all months
            // allowed. The picker's value changes only when a day is chosen.
            DateTime? selected = SelectDateTimeService.SelectDay(currentValue,
                DateTimeRange.Year.CreateBeforeAndAfterYear(10),
                DateTimeRange.Month.All,
                null,
                GetWindow(this),
                "Theme.DateTimePickerWindow.SelectDayStyle1");
            if (selected.HasValue) {
                picker.DateTime = selected.Value;
            }
        }

        private void TitleBar_Back(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void ShowSetting_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.ShowSetting();
        }

        private void CloseSetting_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.CloseSetting();
        }

        private void Search_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.Search();
        }

        private void SearchTextBox_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Return) {
                ViewModel.Search();
                e.Handled = true;
            }
        }

        private void AppointmentTemp_Click(object sender, RoutedEventArgs e)
        {
            // The template window opens only if the view model reports success, and it binds to
            // the view model's template sub-model.
            if (ViewModel.OpenAppointmentTemp()) {
                var wordWindow = new AppointmentTempView();
                wordWindow.DataContext = ViewModel.AppointmentTempViewModel;
                wordWindow.Owner = this;
                AppointmentListWindowLauncher.ShowNonModal(wordWindow);
            }
        }

        private void btnAddAppointment_Click(object sender, RoutedEventArgs e)
        {
            var detailWindow = new AppointmentDetailWindow();
            // A new appointment: the printer list is passed, with no source appointment and no
            // customer.
            detailWindow.DataContext = new AppointmentDetailViewModel(ViewModel, ViewModel.UserPrinterList, null, null);
            detailWindow.Owner = this;
            AppointmentListWindowLauncher.ShowNonModal(detailWindow);
        }

        private const string LogisticsDetailUrlTemplate = "https://kitchen-display.example/app/cake_kds/#/print?uid={0}&userId={1}&billType=1";

        private void LogisticsOrderStatus_Click(object sender, RoutedEventArgs e) {
            Hyperlink hyperlink = sender as Hyperlink;
            AppointmentDetailViewModel selectedAppointment = hyperlink?.DataContext as AppointmentDetailViewModel;
            if (selectedAppointment == null) {
                return;
            }
            OpenLogisticsTraceWindow(selectedAppointment);
            e.Handled = true;
        }

        private void ReuseAppointment_Click(object sender, RoutedEventArgs e)
        {
            // Handled is set before the guards, so the click goes no further even when it is
            // ignored.
            e.Handled = true;
            if (isOpeningAppointmentDetail) {
                return;
            }

            Button button = sender as Button;
            AppointmentDetailViewModel selectedAppointment = button?.DataContext as AppointmentDetailViewModel;
            if (selectedAppointment == null) {
                return;
            }

            // The flag and the disabled button both stop repeat clicks until the open finishes or
            // fails. The finally block restores both.
            isOpeningAppointmentDetail = true;
            if (button != null) {
                button.IsEnabled = false;
            }
            try {
                OpenReuseAppointmentDetail(selectedAppointment);
            }
            finally {
                if (button != null) {
                    button.IsEnabled = true;
                }
                isOpeningAppointmentDetail = false;
            }
        }

        private void AppointmentDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DataGridRow row = FindParent<DataGridRow>(e.OriginalSource as DependencyObject);
            AppointmentDetailViewModel selectedAppointment = row?.Item as AppointmentDetailViewModel;
            if (selectedAppointment == null) {
                return;
            }

            OpenAppointmentDetailOnce(selectedAppointment);
        }

        /// <summary>
        /// Touch screens may not raise MouseDoubleClick on rows, so a double tap is found here from
        /// two touch-downs.
        /// </summary>
        private void AppointmentDataGrid_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            DataGridRow row = FindParent<DataGridRow>(e.OriginalSource as DependencyObject);
            AppointmentDetailViewModel selectedAppointment = row?.Item as AppointmentDetailViewModel;
            if (selectedAppointment == null) {
                ResetTouchDoubleTap();
                return;
            }

            DateTime now = DateTime.Now;
            // Example: with a 500 ms double-click time, two taps on appointment 42 that are 300 ms
            // apart count as a double tap. A tap on appointment 43 in between does not.
            bool isDoubleTap = lastTouchAppointmentUid == selectedAppointment.AppointmentUid
                && (now - lastTouchDownTime).TotalMilliseconds <= System.Windows.Forms.SystemInformation.DoubleClickTime;

            lastTouchAppointmentUid = selectedAppointment.AppointmentUid;
            lastTouchDownTime = now;

            if (!isDoubleTap) {
                return;
            }

            // Reset after a double tap, so a third quick tap starts a new pair instead of opening
            // again.
            ResetTouchDoubleTap();
            e.Handled = true;
            OpenAppointmentDetailOnce(selectedAppointment);
        }

        private void ResetTouchDoubleTap()
        {
            lastTouchAppointmentUid = 0;
            lastTouchDownTime = DateTime.MinValue;
        }

        /// <summary>
        /// Single-entry wrapper over OpenAppointmentDetail, using the flag shared with the reuse
        /// button.
        /// </summary>
        private void OpenAppointmentDetailOnce(AppointmentDetailViewModel selectedAppointment)
        {
            if (isOpeningAppointmentDetail) {
                return;
            }

            isOpeningAppointmentDetail = true;
            try {
                OpenAppointmentDetail(selectedAppointment);
            }
            finally {
                isOpeningAppointmentDetail = false;
            }
        }

        private void OpenAppointmentDetail(AppointmentDetailViewModel source)
        {
            Customer customer;
            if (!TryGetAppointmentCustomer(source, out customer)) {
                return;
            }

            var detailWindow = new AppointmentDetailWindow();
            detailWindow.DataContext = new AppointmentDetailViewModel(ViewModel, null, source, customer);
            detailWindow.Owner = this;
            AppointmentListWindowLauncher.ShowNonModal(detailWindow);
        }

        /// <summary>
        /// Looks up the customer behind a loading window, with messages turned off. Any exception
        /// or lookup error is kept in errorMessage and shown after the loading window returns.
        /// </summary>
        private void OpenReuseAppointmentDetail(AppointmentDetailViewModel source)
        {
            Customer customer = null;
            string errorMessage = null;
            var result = InstanceFactory.Current.GetInstance<IMessageController>().LoadingWindow(
                "系统正在复用预订单，请稍后...".Localize(),
                () => {
                    try {
                        // showMessage is false, so no message box opens while the loading window
                        // is up.
                        if (!TryGetAppointmentCustomer(source, out customer, out errorMessage, false)) {
                            return false;
                        }

                        return true;
                    }
                    catch (Exception exception) {
                        errorMessage = exception.Message;
                        return false;
                    }
                });

            // If there is no specific error, a generic failure message is shown.
            if (result != true || customer == null) {
                AppMessageBox.Show(string.IsNullOrWhiteSpace(errorMessage)
                    ? "复用预订单失败，请稍后重试！".Localize()
                    : errorMessage);
                return;
            }

            var detailWindow = new AppointmentDetailWindow();
            // The printer list, source and customer are passed along with the trailing true, so
            // this detail view model is built in reuse mode.
            detailWindow.DataContext = new AppointmentDetailViewModel(ViewModel, ViewModel.UserPrinterList, source, customer, true);
            detailWindow.Owner = this;
            AppointmentListWindowLauncher.ShowNonModal(detailWindow);
        }

        private bool TryGetAppointmentCustomer(AppointmentDetailViewModel source, out Customer customer)
        {
            string errorMessage;
            return TryGetAppointmentCustomer(source, out customer, out errorMessage, true);
        }

        /// <summary>
        /// Starts with an empty Customer, so appointments with no customer uid succeed with a blank
        /// customer. Fails for a null source, or when a positive uid finds no member; the message
        /// box shows only if showMessage is true.
        /// </summary>
        private bool TryGetAppointmentCustomer(AppointmentDetailViewModel source, out Customer customer, out string errorMessage, bool showMessage)
        {
            // Both out values must be set before any return.
            customer = new Customer();
            errorMessage = null;
            if (source == null) {
                return false;
            }

            // A null, zero or negative uid is treated as no member, and the lookup is skipped.
            if (source.CustomerUid.HasValue && source.CustomerUid.Value > 0) {
                PeltaLin.Domain.Objects.Customer customerObject;
                CustomerManagerEx.QueryCustomerByUid(SecurityContext.Account, source.CustomerUid.Value, out customerObject);
                if (customerObject == null) {
                    errorMessage = "会员信息不存在，请确认！".Localize();
                    if (showMessage) {
                        AppMessageBox.Show(errorMessage);
                    }

                    return false;
                }

                customer = customerObject;
            }

            return true;
        }

        private void OpenLogisticsTraceWindow(AppointmentDetailViewModel source)
        {
            // Opens only for a saved appointment (uid above 0) that has a delivery status.
            if (source == null || source.AppointmentUid <= 0 || !source.logisticsOrderStatus.HasValue) {
                return;
            }

            // Uses the logged-in account's numeric user id. If it is missing, not a number or not
            // positive, it falls back to the production department, then to the appointment's user
            // id.
            int cloudUserId;
            if (!int.TryParse(SecurityContext.Account?.UserId, out cloudUserId)
                || cloudUserId <= 0) {
                cloudUserId = source.ProductionDepartment ?? source.AppointmentUserId;
            }

            string webUrl = string.Format(LogisticsDetailUrlTemplate, source.AppointmentUid, cloudUserId);
            string address = string.Empty;
            string msg = string.Empty;

            // The manage-site login runs through WaitingWorkerThread.Lock and writes the address
            // to open into address. On failure its message, if any, is shown and no window opens.
            if (!WaitingWorkerThread.Lock("提示", "正在登录，请稍后！",
                () => {
                    ISystemServices service = ObjectsContainer.GetObject<ISystemServices>(false);
                    return service.GotoManageSiteWithoutOpenBrowser(out msg, out address, webUrl);
                }, 0, false, true)) {
                if (!string.IsNullOrWhiteSpace(msg)) {
                    AppMessageBox.Show(msg);
                }
                return;
            }

            // The page opens maximized and centred on this window, which is its owner. Width and
            // height apply once it is restored.
            WebViewWindow.OpenBrowser(
                new WebPageInfo(address, new BrowserWindowSettings {
                    Title = "配送单详情".Localize(),
                    Width = 1024,
                    Height = 768,
                    WindowState = WindowState.Maximized,
                    WindowStartupLocation = PeltaLinWindowStartupLocation.CenterOwner,
                    OwnerHandle = Handle
                }),
                Handle,
                PeltaLinWindowStartupLocation.CenterOwner);
        }

        /// <summary>
        /// Returns the element itself if it is already a T, then walks up the tree to the nearest
        /// T. Returns null at the root.
        /// </summary>
        private static T FindParent<T>(DependencyObject dependencyObject) where T : DependencyObject
        {
            while (dependencyObject != null) {
                T typedDependencyObject = dependencyObject as T;
                if (typedDependencyObject != null) {
                    return typedDependencyObject;
                }

                dependencyObject = GetParentObject(dependencyObject);
            }

            return default(T);
        }

        /// <summary>
        /// Chooses the tree that suits the node's kind, because VisualTreeHelper.GetParent accepts
        /// only Visual and Visual3D. Hyperlinks and other text content elements are content
        /// elements, not visuals.
        /// </summary>
        private static DependencyObject GetParentObject(DependencyObject dependencyObject)
        {
            if (dependencyObject == null) {
                return null;
            }

            // Content elements use their content parent first, then their logical parent.
            ContentElement contentElement = dependencyObject as ContentElement;
            if (contentElement != null) {
                DependencyObject parent = ContentOperations.GetParent(contentElement);
                if (parent != null) {
                    return parent;
                }

                FrameworkContentElement frameworkContentElement = contentElement as FrameworkContentElement;
                return frameworkContentElement == null ? null : frameworkContentElement.Parent;
            }

            // Visuals use the visual parent. If there is none, the logical parent is tried next.
            if (dependencyObject is Visual || dependencyObject is Visual3D) {
                DependencyObject parent = VisualTreeHelper.GetParent(dependencyObject);
                if (parent != null) {
                    return parent;
                }
            }

            FrameworkElement frameworkElement = dependencyObject as FrameworkElement;
            if (frameworkElement != null && frameworkElement.Parent != null) {
                return frameworkElement.Parent;
            }

            return LogicalTreeHelper.GetParent(dependencyObject);
        }

        /// <summary>
        /// Depth-first, in child order: each child is checked, then searched before the next
        /// sibling. For the grid, this gives the first ScrollViewer in its template. Returns null
        /// if no T is found or the input is null.
        /// </summary>
        private static T FindVisualChild<T>(DependencyObject dependencyObject) where T : DependencyObject
        {
            if (dependencyObject == null) {
                return default(T);
            }

            int childrenCount = VisualTreeHelper.GetChildrenCount(dependencyObject);
            for (int i = 0; i < childrenCount; i++) {
                DependencyObject child = VisualTreeHelper.GetChild(dependencyObject, i);
                T typedChild = child as T;
                if (typedChild != null) {
                    return typedChild;
                }

                T descendant = FindVisualChild<T>(child);
                if (descendant != null) {
                    return descendant;
                }
            }

            return default(T);
        }

    }
}
