/*
 * Code-behind for the order task screen, which gives itself a new OrderTaskViewModel and forwards
 * UI events to it. A date-field click opens a day picker and writes back the chosen day. Three
 * checkbox clicks pass a download-state filter, and two header clicks reset a date sort.
 */
using PeltaLin.ScaleTool.ViewModels;
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;
using System.Windows.Input;

namespace PeltaLin.ScaleTool.Views
{
    /// <summary>
    /// OrderTaskView.xaml 的交互逻辑
    /// </summary>
    public partial class OrderTaskView
    {
        public OrderTaskView()
        {
            InitializeComponent();
            DataContext = new OrderTaskViewModel();
        }
        private void SelectDate1Click(object sender, MouseButtonEventArgs e)
        {
            var dateTimePickerTextBox = sender as DateTimePickerTextBox;
            // The picker offers years from two before to three after the current one, so with
            // current year Y it shows Y-2 through Y+3. The dialog is owned by the field's window.
            var dateTime = SelectDateTimeService.SelectDay(
                dateTimePickerTextBox.DateTime,
                DateTimeRange.Year.Create(DateTime.Now.Year - 2, DateTime.Now.Year + 3, null),
                DateTimeRange.Month.All,
                null, Window.GetWindow(dateTimePickerTextBox),
                "Theme.DateTimePickerWindow.SelectDayStyle1");
            // A null result keeps the field's current value.
            if (dateTime != null)
            {
                dateTimePickerTextBox.DateTime = dateTime;
            }
        }
        /// <summary>
        /// Because of the null-conditional call, these handlers do nothing when DataContext is not
        /// an OrderTaskViewModel.
        /// </summary>
        private void AllCheckBox_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as OrderTaskViewModel)?.DownloadStateChanged(ScaleDownloadState.AllExecute);
        }

        private void HaveCheckBox_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as OrderTaskViewModel)?.DownloadStateChanged(ScaleDownloadState.HaveExecute);
        }

        private void UnCheckBox_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as OrderTaskViewModel)?.DownloadStateChanged(ScaleDownloadState.UnExecute);
        }

        private void ScheduleDatetime_Click(object sender, MouseButtonEventArgs e)
        {
            (DataContext as OrderTaskViewModel)?.ResetScheduleDatetimeSort();
        }

        private void CreateDatetime_Click(object sender, MouseButtonEventArgs e)
        {
            (DataContext as OrderTaskViewModel)?.ResetCreateDatetimeSort();
        }
    }
}
