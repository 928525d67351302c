/*
 * Code-behind for the appointment time edit view. It binds only an AppointmentTimeEditViewModel.
 * Text boxes wired to its preview-input handler accept digits only.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace PosTouch.Views.ChildViews.Appointment.AppointmentForMotherAndBaby
{
    /// <summary>
    /// AppointmentTimeEditView.xaml 的互動邏輯
    /// </summary>
    public partial class AppointmentTimeEditView : UserControl, IWPFView
    {
        public AppointmentTimeEditView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }
        public void ViewBinding(object viewModel)
        {
            if (viewModel is ViewModels.Appointment.AppointmentForMotherAndBaby.AppointmentTimeEditViewModel)
            {
                this.DataContext = viewModel;
            }
        }

        private void TextBox_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            // The pattern matches any run of non-digits. Typing "5" passes, while "a" or "-" sets
            // Handled, so that input never reaches the text box.
            System.Text.RegularExpressions.Regex inputIntCheck = new System.Text.RegularExpressions.Regex("[^0-9]+");
            e.Handled = inputIntCheck.IsMatch(e.Text);
        }
    }
}
