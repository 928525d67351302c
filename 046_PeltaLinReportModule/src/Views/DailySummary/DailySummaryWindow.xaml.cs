/*
 * Code-behind for the daily summary window. It requires both date fields to parse as dates before
 * confirming or refreshing. On a successful Confirm it asks a two-button question, stores the
 * answer in DialogResultEx and closes. The history button is visible only in the retail industry
 * version; it opens a non-modal history window seeded with the current dates, centred over this
 * one and clamped to the work area. A cancel hot key is registered on load and removed on unload,
 * and the date pickers do nothing while the view model disallows date changes.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.ReportModule.ViewModels.DailySummary;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.ShortcutKey;
using System.Windows;
using System;
using System.Windows.Controls;
using System.Windows.Input;
using MessageBox = PeltaLin.UIKit.Controls.MessageBox;
using MessageBoxResult = PeltaLin.UIKit.Controls.MessageBoxResult;

namespace PeltaLin.ReportModule.Views.DailySummary
{
    /// <summary>
    /// DailySummaryWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DailySummaryWindow : WindowEx
    {
        /// <summary>
        /// Created when the window is loaded and removed when it is unloaded, so the cancel key
        /// only acts while the window is on screen.
        /// </summary>
        private PeltaLinShortcutKeyInfo closeKeyInfo;
        DailySummaryViewModel tempViewModel;
        public DailySummaryWindow(DailySummaryViewModel viewModel)
        {
            InitializeComponent();
            this.DailySummaryHistoryButton.Visibility = PosClientContext.IndustryVersion == IndustryVersion.Retail
                ? Visibility.Visible
                : Visibility.Collapsed;
            tempViewModel = viewModel;
            this.DataContext = viewModel;
            this.ShowInTaskbar = false;
            // When IsWinMax is set, the window covers the primary screen at 0,0 in Normal state
            // rather than being maximized.
            if (PosTouch.GlobalProperty.IsWinMax)
            {
                base.WindowState = WindowState.Normal;
                base.Top = 0;
                base.Left = 0;
                base.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
                base.Height = System.Windows.SystemParameters.PrimaryScreenHeight;
            }
            this.ExecuteOneTimeTaskOnControlLoaded(() =>
            {
                // The hot key reuses Btn_Close with null arguments, so it also leaves a Cancel
                // result.
                this.closeKeyInfo = new PeltaLinShortcutKeyInfo(HotKeyActionType.Cancel, () => { this.Btn_Close(null, null); });
                if (this.closeKeyInfo != null)
                {
                    this.AddShortcutKeyPreview(closeKeyInfo);
                }
            });
            this.ExecuteOneTimeTaskOnControlUnloaded(() =>
            {
                if (this.closeKeyInfo != null)
                {
                    this.RemoveShortcutKeyPreview(this.closeKeyInfo);
                }
            });
        }

        bool IsDate(string input)
        {
            // Uses DateTime.TryParse with the current culture; null, empty or unparsable text
            // yields false.
            DateTime dt;
            return DateTime.TryParse(input, out dt);
           
        }
        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // An empty message means no box is shown; Confirm may fill it through its out
            // parameter.
            string message = "";
            e.Handled = true;
            if (IsDate(txtStartDate.DateTimeText) && IsDate(txtEndDate.DateTimeText))
            {
                if (tempViewModel.Confirm(this, out message))
                {
                    // The second button's label depends on isUseDailySummaryNoHandOver. Only OK
                    // maps to an OK result; any other answer becomes Cancel.
                    var result = !tempViewModel.isUseDailySummaryNoHandOver?
                        MessageBox.OKCancelShow(
                                    this,
                                    LocalizeExtensions.Localize("您已完成日结是否退出工号？"),
                                    LocalizeExtensions.Localize("日结完毕"), LocalizeExtensions.Localize("交接班") , LocalizeExtensions.Localize("返回收银")) :
                                     MessageBox.OKCancelShow(
                                    this,
                                    LocalizeExtensions.Localize("您已完成日结是否退出工号？"),
                                    LocalizeExtensions.Localize("日结完毕"), LocalizeExtensions.Localize("交班退出"), LocalizeExtensions.Localize("返回收银"));
                    this.DialogResultEx = (result == MessageBoxResult.OK) ? MessageBoxResult.OK : MessageBoxResult.Cancel;
                    this.Close();
                }
            }
            else
            {
                message = LocalizeExtensions.Localize("请填写正确的时间", "PeltaLin.ReportModule");
            }
            // Reached after Confirm as well, so a message returned by Confirm is shown whether
            // Confirm returned true or false.
            if (!string.IsNullOrEmpty(message))
            {
                MessageBox.OKShow(this, message, LocalizeExtensions.Localize("提示", "PeltaLin.ReportModule"));
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (IsDate(txtStartDate.DateTimeText) && IsDate(txtEndDate.DateTimeText))
            {
                // Reloads the data and then forces the Summaries list to re-read its items.
                tempViewModel.InitData(false);
                Summaries.Items.Refresh();
            }
            else
            {
                MessageBox.OKShow(this, LocalizeExtensions.Localize("请填写正确的时间", "PeltaLin.ReportModule"), LocalizeExtensions.Localize("提示", "PeltaLin.ReportModule"));
            }
        }

        private void DailySummaryHistory_Click(object sender, RoutedEventArgs e)
        {
            // The history window is shown non-modally and disposes this new view model when it
            // closes.
            var viewModel = new DailySummaryHistoryViewModel(tempViewModel.StartDate, tempViewModel.EndDate);
            var window = new DailySummaryHistoryWindow(viewModel);
            this.SetDailySummaryHistoryWindowPosition(window);
            window.Show();
        }

        /// <summary>
        /// Centres the history window over this one. NaN Left or Top fall back to the work area's
        /// edge, and a zero ActualWidth or ActualHeight, as before the window has been laid out,
        /// falls back to Width or Height. Example: Left 0, width 1000 and history width 800 give a
        /// left of 100.
        /// </summary>
        private void SetDailySummaryHistoryWindowPosition(DailySummaryHistoryWindow window)
        {
            Rect workArea = System.Windows.SystemParameters.WorkArea;
            double currentLeft = double.IsNaN(this.Left) ? workArea.Left : this.Left;
            double currentTop = double.IsNaN(this.Top) ? workArea.Top : this.Top;
            double currentWidth = this.ActualWidth > 0 ? this.ActualWidth : this.Width;
            double currentHeight = this.ActualHeight > 0 ? this.ActualHeight : this.Height;

            double left = currentLeft + (currentWidth - window.Width) / 2;
            double top = currentTop + (currentHeight - window.Height) / 2;

            window.Left = LimitWindowPosition(left, workArea.Left, workArea.Right - window.Width);
            window.Top = LimitWindowPosition(top, workArea.Top, workArea.Bottom - window.Height);
        }

        private double LimitWindowPosition(double value, double min, double max)
        {
            // The window may be larger than the work area, for example a work area 1280 wide and a
            // window 1400 wide give max -120. Min then wins, so the top-left edge stays on screen.
            if (max < min)
            {
                return min;
            }

            if (value < min)
            {
                return min;
            }

            if (value > max)
            {
                return max;
            }

            return value;
        }
        private void SelectStartDateTimeClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A null view model does not block the picker; only an explicit EnableChangeDate of
            // false does.
            if (tempViewModel != null
                && !tempViewModel.EnableChangeDate)
            {
                return;
            }

            var control = sender as DateTimePickerTextBox;
            var date = SelectDateTimeService.SelectDayTime(
                 control.DateTime,
                 DateTimeRange.Year.CreateBeforeAndAfterYear(10),
                 DateTimeRange.Month.All,
                 null,
                 DateTimeRange.Hour.All,
                 DateTimeRange.Minute.All,
                 this,
                 "Theme.DateTimePickerWindow.SelectDayTimeStyle1");
            if (date.HasValue)
            {
                control.DateTime = date;
            }
        }

        private void SelectEndDateTimeClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (tempViewModel != null
                && !tempViewModel.EnableChangeDate)
            {
                return;
            }

            var control = sender as DateTimePickerTextBox;
            var date = SelectDateTimeService.SelectDayTime(
                 control.DateTime,
                 DateTimeRange.Year.CreateBeforeAndAfterYear(10),
                 DateTimeRange.Month.All,
                 null,
                 DateTimeRange.Hour.All,
                 DateTimeRange.Minute.All,
                 this,
                 "Theme.DateTimePickerWindow.SelectDayTimeStyle1");
            if (date.HasValue)
            {
                control.DateTime = date;
            }
        }

        private void SelectDateClick(object sender, MouseButtonEventArgs e)
        {
            if (tempViewModel != null
                && !tempViewModel.EnableChangeDate)
            {
                return;
            }

            var control = sender as DateTimePickerTextBox;
            // Picks a date without hour and minute parts, unlike the start and end pickers above.
            var date = SelectDateTimeService.SelectDay(
                 control.DateTime,
                 DateTimeRange.Year.CreateBeforeAndAfterYear(10),
                 DateTimeRange.Month.All,
                 null,
                 this,
                 "Theme.DateTimePickerWindow.SelectDayStyle1");
            if (date.HasValue)
            {
                control.DateTime = date;
            }
        }

        private void Btn_Close(object sender, RoutedEventArgs e)
        {
            // Cancel is the result for both the close button and the cancel hot key.
            this.DialogResultEx = MessageBoxResult.Cancel;
            this.Close();
        }
    }
}
