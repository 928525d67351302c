/*
 * Date picker page. The constructor limits the picker to ten years either side and all months,
 * then binds a DateTimeSelectViewModel seeded with the optional date. Confirm copies the date part
 * of the view model's selection into SelectDateTime and closes. Cancel closes without setting
 * SelectDateTime, so a caller that finds it null can treat the choice as cancelled.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using PeltaLin.BeverageDepositModule.ViewModels;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.BeverageDepositModule.Views
{
    /// <summary>
    /// DateTimeSelectPage.xaml 的交互逻辑
    /// </summary>
    public partial class DateTimeSelectPage : WindowPage
    {
        DateTimeSelectViewModel ViewModel;
        public DateTimeSelectPage(DateTime? dateTime = null)
        {
            InitializeComponent();
            this.dtPicker.YearInfo = DateTimeRange.Year.CreateBeforeAndAfterYear(10);
            this.dtPicker.MonthInfo = DateTimeRange.Month.All;
            ViewModel = new DateTimeSelectViewModel(dateTime);
            this.DataContext = ViewModel;
        }

        public DateTime? SelectDateTime { get; set; }

        private void tbDays_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Digits, '.' and '-' are accepted, so unlike the price filter a minus sign can be
            // typed; any other character is discarded.
            Regex reg = new Regex("[^0-9.-]+");
            e.Handled = reg.IsMatch(e.Text);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // .Date drops the time of day, leaving midnight of the chosen day; a missing view
            // model yields null.
            SelectDateTime = this.ViewModel?.SelectDateTime.Date;
            this.CloseWindow();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            this.CloseWindow();
        }

        private void tbDays_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting all on focus lets the first keystroke replace the whole value.
            this.tbDays.SelectAll();
        }
    }
}
