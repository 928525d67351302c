/*
 * Code-behind for the print history list, which binds to the shared PrintHistoryViewModel and
 * reloads it each time the control loads. Clicking a date text box opens a day-and-time picker.
 * Clicking an enabled status button shows the failure reason for that row in a dialog, taken from
 * the last meaningful part of its print result message.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.HostService.ViewModels.Setting;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.HostService.Views
{
    /// <summary>
    /// Interaction logic for PrintHistoryView.xaml
    /// </summary>
    public partial class PrintHistoryView : UserControl
    {
        public PrintHistoryView()
        {
            InitializeComponent();

            // Every view binds to the same instance that Current returns, so the history state is
            // shared between them.
            this.DataContext = PrintHistoryViewModel.Current;
        }


        private PrintHistoryViewModel data { get; set; }

        /// <summary>
        /// 选择开始时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectStartDateTimeClick(object sender, MouseButtonEventArgs e)
        {
            var textbox = sender as DateTimePickerTextBox;
            // If the picker is cancelled it returns no value, and the text box keeps its old time.
            var dt = SelectDateTimeService.SelectDayTime(textbox.DateTime, DateTimeRange.Year.CreateBeforeAndAfterYear(10), DateTimeRange.Month.All, null,
                DateTimeRange.Hour.All, DateTimeRange.Minute.All, Window.GetWindow(textbox), "Theme.DateTimePickerWindow.SelectDayTimeStyle1");
            if (dt.HasValue)
            {
                textbox.DateTime = dt;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The view model reloads on every Loaded event, so the list is refreshed each time the
            // view is shown.
            PrintHistoryViewModel.Current.ReLoad();
        }

        /// <summary>
        /// Disabled buttons and rows with no item are ignored; setting Handled stops further
        /// handling of this mouse press.
        /// </summary>
        private void Status_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var button = sender as Button;
            if (button == null || !button.IsEnabled)
            {
                return;
            }

            var item = button.DataContext as PrintHistoryItemViewModel;
            if (item == null)
            {
                return;
            }

            var reason = GetLastPrintResultMsg(item.PrintResultMsg);
            if (string.IsNullOrWhiteSpace(reason))
            {
                reason = "暂无失败原因".Localize();
            }

            PeltaLin.UIKit.Controls.MessageBox.OKShow(Window.GetWindow(this), reason, "提示".Localize(), "确认".Localize());
            e.Handled = true;
        }

        /// <summary>
        /// Splits the message on ASCII and full-width semicolons and walks backward, removing
        /// [start:…] and [end:…] markers. For example, "ok；[start:3]paper out[end:3]" gives "paper
        /// out". A segment made only of markers is skipped in favour of the one before it.
        /// </summary>
        private static string GetLastPrintResultMsg(string printResultMsg)
        {
            if (string.IsNullOrWhiteSpace(printResultMsg))
            {
                return string.Empty;
            }

            var segments = printResultMsg.Split(new[] { ';', '；' }, StringSplitOptions.RemoveEmptyEntries);
            for (var i = segments.Length - 1; i >= 0; i--)
            {
                var segment = segments[i]?.Trim();
                if (string.IsNullOrWhiteSpace(segment))
                {
                    continue;
                }

                segment = Regex.Replace(segment, "\\[(start|end):[^\\]]*\\]", string.Empty, RegexOptions.IgnoreCase).Trim();
                if (!string.IsNullOrWhiteSpace(segment))
                {
                    return segment;
                }
            }

            // This fallback runs when no segment has text left; it strips the markers from the
            // whole trimmed message instead.
            return Regex.Replace(printResultMsg.Trim(), "\\[(start|end):[^\\]]*\\]", string.Empty, RegexOptions.IgnoreCase).Trim();
        }
    }
}
