/*
 * Code-behind for a discard-history window: it builds its own DiscardHistoryViewModel, binds it as
 * DataContext, and handles two UI events. A date-picker click opens a day-selection dialog and
 * writes back the chosen value only if there is one. The edit button runs a chain of guards on the
 * view model before opening a modal DiscardHistoryListWindow for the selected record.
 */
namespace PeltaLin.ProductModule.Views.DiscardInventory
{
    using System.Windows;
    using System.Windows.Input;
    using ProductModule.ViewModels.DiscardInventory;
    using PeltaLin.UIKit;
    using PeltaLin.UIKit.Controls;

    public partial class DiscardHistoryWindow
    {
        private readonly DiscardHistoryViewModel viewModel;
        
        public DiscardHistoryWindow()
        {
            this.InitializeComponent();

            this.viewModel = new DiscardHistoryViewModel();
            // Message boxes raised through the view model's controller are owned by this window.
            this.viewModel.MessageController.SetOwner(this);
            this.DataContext = this.viewModel;
        }
        
        /// <summary>
        /// 选择报损日期
        /// </summary>
        private void SelectDateClick(object sender, MouseButtonEventArgs e)
        {
            var datePicker = sender as DateTimePickerTextBox;
            // Clicks from any sender other than a DateTimePickerTextBox are ignored.
            if (datePicker == null) return;

            var dateTime = SelectDateTimeService.SelectDay(
                    datePicker.DateTime,
                    DateTimeRange.Year.BirthDay_PageSize16,
                    DateTimeRange.Month.All,
                    null,
                    Window.GetWindow(datePicker),
                    "Theme.DateTimePickerWindow.SelectDayStyle1",
                    LocalizeExtensions.Localize("报损日期"));

                // A null result leaves the picker's current date unchanged.
                if (dateTime.HasValue)
                {
                    datePicker.DateTime = dateTime;
                }
        }
        private void Btn_Edit(object sender, RoutedEventArgs e)
        {
            if (viewModel?.SelectedItem == null) return;

            if (!viewModel.CanEditDiscard) return;

            var errorMessage = string.Empty;
            // The view model can refuse the edit; it alerts only when a non-empty reason comes
            // back, otherwise the refusal is silent.
            if (!viewModel.TryPrepareSelectedItemForEdit(out errorMessage))
            {
                if (!string.IsNullOrEmpty(errorMessage))
                    viewModel.MessageController.Alert(errorMessage);

                return;
            }
            var window = new DiscardHistoryListWindow(viewModel?.SelectedItem);
            window.SetOwner(this);
            window.ShowDialog();
        }
    }
}
