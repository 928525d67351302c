/*
 * Code-behind for the appointment time edit page. It binds the injected view model as the data
 * context, gives it the page's navigation service once the page has loaded, and blocks typed input
 * that contains non-digits.
 */
using PeltaLin.AppointmentModule.ViewModels;
using PeltaLin.UIKit.Controls;
using System.Text.RegularExpressions;
using System.Windows.Input;

namespace PeltaLin.AppointmentModule.Views
{
    public partial class AppointmentTimeEditPage : WindowPage
    {
        private AppointmentTimeEditViewModel _appointmentTimeEditViewModel;
        public AppointmentTimeEditPage(AppointmentTimeEditViewModel appointmentTimeEditViewModel)
        {
            InitializeComponent();
            _appointmentTimeEditViewModel = appointmentTimeEditViewModel;
            this.DataContext = _appointmentTimeEditViewModel;
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            // The view model gets the navigation service only after the page loads, so it cannot
            // use it before this point.
            _appointmentTimeEditViewModel.navigationWindowService = this.NavigationWindowService;
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Typing "5" passes, while a "a" composition matches and is marked handled, so it
            // never reaches the text box. Pasted text does not raise this event.
            Regex regex = new Regex(@"[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }
    }
}
