/*
 * Runs the ticket search view and keeps it in step with its TicketSelectorViewModel, which is
 * taken from DataContext. On load, the view subscribes to the view model's PropertyChanged, and it
 * unsubscribes on unload. Each change notification then updates the UI: it shows the search error
 * toast, ticks the quick-range checkbox that matches the date span, swaps the search hint and
 * shows or hides the payments combo box. The click handlers write dates back to the view model.
 * The device-scope combo box reverts to the local scope when the all-store scope is not
 * authorized.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.TicketModule.ViewModels;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.TicketModule.Views
{
    /// <summary>
    /// SearchTicketView.xaml 的交互逻辑
    /// </summary>
    public partial class SearchTicketView
    {
        /// <summary>
        /// Scope values compared against the device-scope combo box's SelectedValue; any non-int
        /// selection is treated as LocalDeviceScope.
        /// </summary>
        private const int LocalDeviceScope = 0;
        private const int AllStoreDeviceScope = 1;
        /// <summary>
        /// Resolved once from the object container when the view is constructed; it is only read
        /// for the embedded keyboard setting.
        /// </summary>
        private readonly ISystemSettingRepository _systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
        /// <summary>
        /// Localized once and restored as the search hint whenever the chosen keyword type has an
        /// empty Description.
        /// </summary>
        private readonly string _defaultHint = LocalizeExtensions.Localize("单据号/网单号/牌号");
        /// <summary>
        /// Set while the device-scope selection is being reverted, so the SelectionChanged event
        /// raised by that revert is ignored instead of re-running authorization.
        /// </summary>
        private bool _isResettingTicketDeviceScope;

        public SearchTicketView()
        {
            InitializeComponent();
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();

            if (TicketSelectorViewModel != null)
            {
                TicketSelectorViewModel.MessageController = new MessageController
                {
                    OwnerWindow = Window.GetWindow(this)
                };
                // Removing the handler before adding it keeps a single subscription if Loaded
                // fires again for the same view model.
                TicketSelectorViewModel.PropertyChanged -=
                    TicketPageViewModelPropertyChanged;
                TicketSelectorViewModel.PropertyChanged +=
                    TicketPageViewModelPropertyChanged;

                // Span in whole days from the start's midnight to one second past the end: today
                // 00:00 to today 23:59:59 gives 1, and a start two days back gives 3. These values
                // tick Today and Last three days; the checkboxes are not cleared first here.
                switch ((TicketSelectorViewModel.EndDateTime + TimeSpan.FromSeconds(1) - TicketSelectorViewModel.StartDateTime.Date).Days)
                {
                    case 1:
                        TodayCbx.IsChecked = true;
                        break;
                    case 3:
                        LastThreeDaysCbx.IsChecked = true;
                        break;
                    case 7:
                        LastSevenDaysCbx.IsChecked = true;
                        break;
                    default:
                        // Calendar-month difference, ignoring days; a start of Feb 15 and an end
                        // of Mar 15 23:59:59 gives (0*12)+3-2 = 1, so Last one month is ticked.
                        if ((TicketSelectorViewModel.EndDateTime.Year - TicketSelectorViewModel.StartDateTime.Year) * 12 + TicketSelectorViewModel.EndDateTime.Month - TicketSelectorViewModel.StartDateTime.Month == 1)
                        {
                            LastOneMonthCbx.IsChecked = true;
                        }
                        break;
                }
            }
        }

        protected override void OnUnloaded()
        {
            base.OnUnloaded();

            if (TicketSelectorViewModel != null)
            {
                // Detaching here stops a view model that outlives this view from still driving its
                // controls.
                TicketSelectorViewModel.PropertyChanged -=
                    TicketPageViewModelPropertyChanged;
            }

            // The on-screen keyboard opened from the search box is closed along with the view.
            if (ScreenKeyboard.IsRunning)
            {
                ScreenKeyboard.Close();
            }
        }

        private void TicketPageViewModelPropertyChanged(
            object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var viewModel = sender as TicketSelectorViewModel;

            if (viewModel != null)
            {
                if (e.PropertyName == "SearchErrorMessage")
                {
                    // Invoke runs the toast on the UI thread, since this notification may be
                    // raised from another thread; the message is re-read there, so an empty value
                    // by that time shows nothing.
                    Dispatcher.Invoke(() =>
                    {
                        if (!string.IsNullOrEmpty(TicketSelectorViewModel.SearchErrorMessage))
                        {
                            this.Toast.Show(new TextBlock
                            {
                                Text = TicketSelectorViewModel.SearchErrorMessage,
                                MaxWidth = 650
                            }, TimeSpan.FromSeconds(15), "Theme.ToastPresenter.IconTextStyle1");
                        }
                    });
                }
                else if (e.PropertyName == "StartDateTime" || e.PropertyName == "EndDateTime")
                {
                    // All four are cleared first, so at most one stays ticked. When a click
                    // handler sets StartDateTime and then EndDateTime, the evaluation after the
                    // end change sees both new values.
                    TodayCbx.IsChecked = false;
                    LastThreeDaysCbx.IsChecked = false;
                    LastSevenDaysCbx.IsChecked = false;
                    LastOneMonthCbx.IsChecked = false;

                    // Unlike OnLoaded, the start is used with its time of day, so a start of 08:00
                    // shortens the span and the Days count falls below the whole-day value.
                    switch ((viewModel.EndDateTime + TimeSpan.FromSeconds(1) - viewModel.StartDateTime).Days)
                    {
                        case 1:
                            TodayCbx.IsChecked = true;
                            break;
                        case 3:
                            LastThreeDaysCbx.IsChecked = true;
                            break;
                        case 7:
                            LastSevenDaysCbx.IsChecked = true;
                            break;
                        default:
                            // Reached for any other span whose end lies exactly one calendar month
                            // after the start month, whatever its length in days; Jan 30 to Feb 3
                            // (5 days) also ticks Last one month.
                            if ((viewModel.EndDateTime.Year - viewModel.StartDateTime.Year) * 12 + viewModel.EndDateTime.Month - viewModel.StartDateTime.Month == 1)
                            {
                                LastOneMonthCbx.IsChecked = true;
                            }
                            break;
                    }
                }
                else if (e.PropertyName == "CurrentSearchKeywordType")
                {
                    // A null keyword type leaves the current hint as it is.
                    if (viewModel.CurrentSearchKeywordType != null)
                    {
                        if (string.IsNullOrEmpty(viewModel.CurrentSearchKeywordType.Description))
                        {
                            SearchBox.Hint = _defaultHint;
                        }
                        else
                        {
                            SearchBox.Hint = viewModel.CurrentSearchKeywordType.Description;
                        }
                    }

                    // 只有选择支付方式的方式的时候 切换搜索方式的同时也需要切换输入界面
                    if (viewModel.CurrentSearchKeywordType != null && viewModel.CurrentSearchKeywordType.Index == 4)
                    {
                        PaymentsComboBox.Visibility = Visibility.Visible;
                        // OneWayToSource pushes the selected payment value into the view model's
                        // SearchKeyword, which is resolved against the combo box's DataContext;
                        // the combo box never reads the keyword back.
                        PaymentsComboBox.SetBinding(Selector.SelectedValueProperty, new Binding
                        {
                            Path = new PropertyPath(nameof(viewModel.SearchKeyword)),
                            Mode = BindingMode.OneWayToSource,
                        });
                        // Selecting index 0 after binding writes the first payment value into
                        // SearchKeyword at once.
                        PaymentsComboBox.SelectedIndex = 0;
                    }
                    else
                    {
                        PaymentsComboBox.Visibility = Visibility.Collapsed;
                        // Without clearing the binding, the hidden combo box could still overwrite
                        // SearchKeyword; the keyword is also emptied when the type is null.
                        BindingOperations.ClearBinding(PaymentsComboBox, Selector.SelectedValueProperty);
                        viewModel.SearchKeyword = "";
                    }
                }
            }
        }

        private void CloseCbxClick(object sender, RoutedEventArgs e)
        {
            var cbx = sender as CheckBox;

            if (cbx != null)
            {
                // An indeterminate (null) state counts as unchecked and collapses the panel.
                if (cbx.IsChecked == true)
                {
                    SearchOptionPanel.Visibility = Visibility.Visible;
                }
                else
                {
                    SearchOptionPanel.Visibility = Visibility.Collapsed;
                }
            }
        }

        private void SelectStartDateClick(object sender, MouseButtonEventArgs e)
        {
            // The picker opens at the current start, or now if there is no view model; a null
            // result means nothing was chosen, and the start is then left unchanged.
            var dt = SelectDateTimeService.SelectDayTime(TicketSelectorViewModel?.StartDateTime ?? DateTime.Now,
                DateTimeRange.Year.CreateBeforeAndAfterYear(10), DateTimeRange.Month.All, null,
                DateTimeRange.Hour.All, DateTimeRange.Minute.All, Window.GetWindow(this), null, null);

            if (dt != null && TicketSelectorViewModel != null)
            {
                TicketSelectorViewModel.StartDateTime = dt.Value;
            }
        }

        private void SelectEndDateClick(object sender, MouseButtonEventArgs e)
        {
            // Same as the start picker, seeded with the current end.
            var dt = SelectDateTimeService.SelectDayTime(TicketSelectorViewModel?.EndDateTime ?? DateTime.Now,
                DateTimeRange.Year.CreateBeforeAndAfterYear(10), DateTimeRange.Month.All, null,
                DateTimeRange.Hour.All, DateTimeRange.Minute.All, Window.GetWindow(this), null, null);

            if (dt != null && TicketSelectorViewModel != null)
            {
                TicketSelectorViewModel.EndDateTime = dt.Value;
            }
        }

        private void TodayClick(object sender, RoutedEventArgs e)
        {
            if (TicketSelectorViewModel != null)
            {
                TicketSelectorViewModel.StartDateTime = DateTime.Today;
                // End at 23:59:59 so that one second later is the next midnight, which the span
                // checks rely on to count whole days.
                TicketSelectorViewModel.EndDateTime = DateTime.Today.Add(new TimeSpan(23, 59, 59));
            }
        }

        private void LastThreeDaysClick(object sender, RoutedEventArgs e)
        {
            if (TicketSelectorViewModel != null)
            {
                // AddDays(-2) makes three calendar days including today, giving a span of 3.
                TicketSelectorViewModel.StartDateTime = DateTime.Today.AddDays(-2);
                TicketSelectorViewModel.EndDateTime = DateTime.Today.Add(new TimeSpan(23, 59, 59));
            }
        }

        private void LastSevenDaysClick(object sender, RoutedEventArgs e)
        {
            if (TicketSelectorViewModel != null)
            {
                // AddDays(-6) makes seven calendar days including today, giving a span of 7.
                TicketSelectorViewModel.StartDateTime = DateTime.Today.AddDays(-6);
                TicketSelectorViewModel.EndDateTime = DateTime.Today.Add(new TimeSpan(23, 59, 59));
            }
        }

        private void LastOneMonthClick(object sender, RoutedEventArgs e)
        {
            if (TicketSelectorViewModel != null)
            {
                // AddMonths clamps the day, so Mar 31 gives Feb 28 or 29; the month difference is
                // still 1.
                TicketSelectorViewModel.StartDateTime = DateTime.Today.AddMonths(-1);
                TicketSelectorViewModel.EndDateTime = DateTime.Today.Add(new TimeSpan(23, 59, 59));
            }
        }

        private TicketSelectorViewModel TicketSelectorViewModel
        {
            // Null whenever DataContext is of another type, which is why every handler checks it.
            get { return DataContext as TicketSelectorViewModel; }
        }

        private void SearchBoxMouseLeftButtonDownHandler(object sender, MouseButtonEventArgs e)
        {
            // 目前虚拟键盘并没有默认代理,在此处理一下
            var setting = _systemSettingRepository.GetValue(SystemSettingKey.EmbedKeyboardStatus, "");
            // The setting defaults to an empty string when absent, so the keyboard only opens when
            // it is explicitly "1".
            if (setting == "1" && !ScreenKeyboard.IsRunning)
            {
                ScreenKeyboard.Show();
            }
        }

        private void SearchBoxTextChangedHandler(object sender, TextChangedEventArgs e)
        {
            var textbox = sender as TextBox;

            if (textbox != null && string.IsNullOrEmpty(textbox.Text))
            {
                // Emptying the box reloads the list without a keyword; the returned task is not
                // awaited.
                TicketSelectorViewModel?.RefreshAsync();
            }
        }

        private void ComboBoxSelectionChangedHandler(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = sender as ComboBox;
            // Selection changes on a hidden combo box do not move focus.
            if (comboBox != null && comboBox.IsVisible)
            {
                // BeginInvoke defers the focus until the current selection change has finished
                // processing.
                Dispatcher?.BeginInvoke(new Action(() =>
                {
                    SearchBox.Focus();
                }));
            }
        }

        private void TicketDeviceScopeSelectionChangedHandler(object sender, SelectionChangedEventArgs e)
        {
            if (_isResettingTicketDeviceScope)
            {
                return;
            }

            var comboBox = sender as ComboBox;
            var viewModel = TicketSelectorViewModel;
            // Only the query variant of the view model can authorize the all-store scope; any
            // other view model leaves the selection untouched.
            var queryViewModel = viewModel as TicketQuerySearchTicketSelectorViewModel;

            if (comboBox == null || viewModel == null || queryViewModel == null)
            {
                return;
            }

            if (!comboBox.IsVisible)
            {
                return;
            }

            // A null or non-int SelectedValue falls back to LocalDeviceScope, and the focus path
            // is taken.
            var scope = comboBox.SelectedValue as int? ?? LocalDeviceScope;
            if (scope != AllStoreDeviceScope)
            {
                FocusSearchBox(comboBox);
                return;
            }

            // If authorization is refused, both the view model and the combo box are set back to
            // local. The flag covers both assignments, since either can raise SelectionChanged
            // again; finally clears it even if one throws.
            if (!queryViewModel.TryAuthorizeSelectedTicketDeviceScope())
            {
                _isResettingTicketDeviceScope = true;
                try
                {
                    viewModel.TicketDeviceScope = LocalDeviceScope;
                    comboBox.SelectedValue = LocalDeviceScope;
                }
                finally
                {
                    _isResettingTicketDeviceScope = false;
                }
            }

            // Focus moves to the search box whether authorization succeeded or not.
            FocusSearchBox(comboBox);
        }

        private void FocusSearchBox(ComboBox comboBox)
        {
            // Mirrors ComboBoxSelectionChangedHandler: nothing is focused for a null or hidden
            // combo box, and focus is deferred through the dispatcher.
            if (comboBox == null || !comboBox.IsVisible)
            {
                return;
            }

            Dispatcher?.BeginInvoke(new Action(() =>
            {
                SearchBox.Focus();
            }));
        }
    }
}
