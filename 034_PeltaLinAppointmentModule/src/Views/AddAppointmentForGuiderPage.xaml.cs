/*
 * Code-behind for an appointment form bound to an AddAppointmentViewModel. It turns clicks on the
 * start and end time and date elements into picker dialogs, merges each picked value with the part
 * it leaves untouched, and writes the result back to the view model. Any change that alters a
 * value sets IsSearch to false. Outside the PNM and Leisure industries, the remark box's read-only
 * state follows IsSearch through a one-way binding. Inside those industries, editing the remark
 * clears IsSearch directly.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.AppointmentModule.ViewModels;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.AppointmentModule.Views
{
    public partial class AddAppointmentForGuiderPage : WindowPage
    {
        private AddAppointmentViewModel _addAppointmentViewModel;
        /// <summary>
        /// Remark as it stood when the page was built, so RemarkTbx_TextChanged can tell a real
        /// edit from the initial text.
        /// </summary>
        private string _orginalRemark;

        public AddAppointmentForGuiderPage()
        {
            InitializeComponent();
        }

        public AddAppointmentForGuiderPage(AddAppointmentViewModel model)
        {
            InitializeComponent();

            _addAppointmentViewModel = model;
            this.DataContext = _addAppointmentViewModel;
            // Taken once, before any typing, so later comparisons are against the view model's
            // starting remark.
            _orginalRemark = _addAppointmentViewModel.Remark;

            // Handles the routed close-button event from the window's state bar, so the view
            // model's EdittoSave runs whenever that button is clicked on this page.
            this.AddHandler(WindowStateButtonBar.CloseButtonClickEvent, new RoutedEventHandler((s, e) =>
            {
                _addAppointmentViewModel?.EdittoSave();
            }));
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            // Only these industries get the binding: the remark box becomes read-only while
            // IsSearch is true and editable once an edit here sets it to false.
            if (PosClientContext.IndustryVersion != IndustryVersion.PNM && PosClientContext.IndustryVersion != IndustryVersion.Leisure)
            {
                var binding = new Binding();
                binding.Path = new PropertyPath("IsSearch");
                binding.Mode = BindingMode.OneWay;
                RemarkTbx.SetBinding(TextBoxBase.IsReadOnlyProperty, binding);
            }
            // The view model is handed the navigation service when the page loads, not in the
            // constructor.
            _addAppointmentViewModel.navigationWindowService = this.NavigationWindowService;
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (_addAppointmentViewModel == null)
            {
                return;
            }
            if (e.Key == Key.Return)
            {
                _addAppointmentViewModel.SelectCustomer();
            }
        }

        private void tb_Click(object sender, RoutedEventArgs e)
        {
            if (_addAppointmentViewModel == null)
            {
                return;
            }

            // Offers every hour and minutes in 15-minute steps, starting from the current start
            // time.
            var result = SelectDateTimeService.SelectTime(
                _addAppointmentViewModel.AppointmentTime,
                DateTimeRange.Hour.All,
                DateTimeRange.Minute.All_Interval15Minutes,
                Window.GetWindow(this),
                DefaultStyle.DateTimePickerWindow_SelectTime);
            if (result.HasValue)
            {
                // Keeps the date of the current start and replaces only its time of day, dropping
                // seconds; for example, a start of 09:30 and a pick of 14:15 gives 14:15 on the
                // same day.
                var newDateTime = _addAppointmentViewModel.AppointmentTime.Value.Date.AddHours(result.Value.Hour).AddMinutes(result.Value.Minute);
                // Picking the time already set leaves IsSearch as it is.
                if (_addAppointmentViewModel.AppointmentTime != newDateTime)
                {
                    _addAppointmentViewModel.AppointmentTime = newDateTime;
                    _addAppointmentViewModel.IsSearch = false;
                }
            }
        }

        private void tbEndTime_Click(object sender, RoutedEventArgs e)
        {
            if (_addAppointmentViewModel == null)
            {
                return;
            }

            var result = SelectDateTimeService.SelectTime(
                _addAppointmentViewModel.AppointmentEndTime,
                DateTimeRange.Hour.All,
                DateTimeRange.Minute.All_Interval15Minutes,
                Window.GetWindow(this),
                DefaultStyle.DateTimePickerWindow_SelectTime);
            if (result.HasValue)
            {
                var newDateTime = _addAppointmentViewModel.AppointmentEndTime.Value.Date.AddHours(result.Value.Hour).AddMinutes(result.Value.Minute);
                if (_addAppointmentViewModel.AppointmentEndTime != newDateTime)
                {
                    _addAppointmentViewModel.AppointmentEndTime = newDateTime;
                    _addAppointmentViewModel.IsSearch = false;
                }
            }
        }

        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Day picker limited to the current year through ten years ahead, with all months
            // allowed.
            var result = SelectDateTimeService.SelectDay(
                _addAppointmentViewModel.AppointmentTime,
                DateTimeRange.Year.Create(DateTime.Now.Year, DateTime.Now.Year + 10, null),
                DateTimeRange.Month.All,
                null,
                Window.GetWindow(this),
                "Theme.DateTimePickerWindow.SelectDayStyle1");

            if (result.HasValue)
            {
                // A null start or end becomes midnight, so its time of day counts as 00:00 when
                // moved to the new day.
                var startTime = _addAppointmentViewModel.AppointmentTime.GetValueOrDefault();
                var endTime = _addAppointmentViewModel.AppointmentEndTime.GetValueOrDefault();
                // The chosen day keeps the old times of day; for example, a start at 10:00 and an
                // end at 11:30 moved to a new day keep 10:00 and 11:30.
                _addAppointmentViewModel.AppointmentTime = result.Value.AddHours(startTime.Hour).AddMinutes(startTime.Minute);
                // For pet fosterage appointments the end date stays where it was, so only the
                // start moves to the new day.
                if(!_addAppointmentViewModel.IsPetFosterageAppointment)
                {
                    _addAppointmentViewModel.AppointmentEndTime = result.Value.AddHours(endTime.Hour).AddMinutes(endTime.Minute);
                }
                _addAppointmentViewModel.IsSearch = false;
            }
        }

        private void EndDateTextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var result = SelectDateTimeService.SelectDay(
                _addAppointmentViewModel.AppointmentEndTime,
                DateTimeRange.Year.Create(DateTime.Now.Year, DateTime.Now.Year + 10, null),
                DateTimeRange.Month.All,
                null,
                Window.GetWindow(this),
                "Theme.DateTimePickerWindow.SelectDayStyle1");

            if (result.HasValue)
            {
                var endTime = _addAppointmentViewModel.AppointmentEndTime.GetValueOrDefault();
                // Only the end moves to the chosen day; the start is left as it was.
                _addAppointmentViewModel.AppointmentEndTime = result.Value.AddHours(endTime.Hour).AddMinutes(endTime.Minute);
                _addAppointmentViewModel.IsSearch = false;
            }
        }

        private void RemarkTbx_TextChanged(object sender, TextChangedEventArgs e)
        {
            // In other industries IsSearch already drives the remark box's read-only state through
            // the binding set in OnLoaded.
            if (PosClientContext.IndustryVersion == IndustryVersion.PNM || PosClientContext.IndustryVersion == IndustryVersion.Leisure)
            {
                // Any text that differs from the snapshot clears IsSearch, and typing the original
                // remark back does not set it to true again.
                if (_orginalRemark != this.RemarkTbx.Text)
                {
                    _addAppointmentViewModel.IsSearch = false;
                }
            }
        }

        private void RemarkTbx_GotFocus(object sender, RoutedEventArgs e)
        {
            // Places the caret after the existing remark, so typing adds to it rather than
            // starting at the front.
            RemarkTbx.CaretIndex = RemarkTbx.Text.Length;
        }
    }
}
