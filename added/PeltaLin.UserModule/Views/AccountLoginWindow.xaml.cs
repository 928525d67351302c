using System.Windows;
using System.Windows.Controls;
using PeltaLin.UserModule.ViewModels;

namespace PeltaLin.UserModule.Views
{
    /// <summary>
    /// The account sign-in window (AccountLoginViewModel): its password box hands the typed password
    /// to the view model.
    /// </summary>
    public partial class AccountLoginWindow : Window
    {
        public AccountLoginWindow()
        {
            InitializeComponent();
        }

        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is AccountLoginViewModel viewModel)
            {
                viewModel.Password = ((PasswordBox)sender).Password;
            }
        }
    }

    /// <summary>
    /// Turns a busy flag into the enabled state of the pages.
    /// </summary>
    public class InverseBooleanConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return !(value is bool b && b);
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return !(value is bool b && b);
        }
    }
}
