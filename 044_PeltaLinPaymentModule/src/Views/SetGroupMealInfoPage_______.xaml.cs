/*
 * An editor window for group meal info. SetPageData stores the view model in a field and in
 * DataContext. OnLoaded then uses that field to make the current window the owner of the view
 * model's MessageController, so SetPageData has to be called before the page loads. Clicking the
 * date box opens a day-and-time picker limited to the current year through two years ahead.
 * Confirm and Delete close the window only when the view model returns true, while Cancel always
 * closes it.
 */
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;
using System.Windows.Input;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// SetGroupMealInfoPage.xaml 的交互逻辑
    /// </summary>
    public partial class SetGroupMealInfoPage : WindowPage
    {
        private GroupMealViewModel _groupMealViewModel;
        public SetGroupMealInfoPage()
        {
            InitializeComponent();
        }

        internal void SetPageData(GroupMealViewModel groupMealViewModel)
        {
            _groupMealViewModel = groupMealViewModel;
            this.DataContext = _groupMealViewModel;
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();

            // This step dereferences _groupMealViewModel, which is only set by SetPageData.
            _groupMealViewModel.MessageController.SetOwner(CurrentWindow);
        }

        private void SelectDateTimeClick(object sender, MouseButtonEventArgs e)
        {
            DateTime dateTimeNow = DateTime.Now;
            // The picker starts at now and allows years Y through Y+2, where Y is the current
            // year; for example 2 would give 2 to 4. The day argument is null, and all months,
            // hours and minutes are allowed.
            var selectDatetime = SelectDateTimeService.SelectDayTime(dateTimeNow,
            DateTimeRange.Year.Create(dateTimeNow.Year, dateTimeNow.Year + 2, null),
            DateTimeRange.Month.All,
            null,
            DateTimeRange.Hour.All,
            DateTimeRange.Minute.All,
            Window.GetWindow(this),
            "Theme.DateTimePickerWindow.SelectDayTimeStyle1") ;

            // A null result means nothing was chosen, so the current value stays. SetCurrentValue
            // sets the value without replacing any binding on DateTimeProperty.
            if (selectDatetime is not null)
            {
                (sender as DateTimePickerTextBox)?.SetCurrentValue(DateTimePickerTextBox.DateTimeProperty, selectDatetime.Value);
            }
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        private void ConfirmClick(object sender, RoutedEventArgs e)
        {
            // The window stays open when ConfirmGroupMealInfo returns false.
            if(_groupMealViewModel.ConfirmGroupMealInfo())
            {
                CloseWindow();
            }
        }

        private void DeleteClick(object sender, RoutedEventArgs e)
        {
            if (_groupMealViewModel.DeleteGroupMealInfo())
            {
                CloseWindow();
            }
        }
    }
}
