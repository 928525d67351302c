/*
 * Handles a button click from this resource dictionary: the button's view model sends an SMS
 * validation code, and on success focus moves to the element stored in the button's Tag.
 */
using System.Windows;
namespace PeltaLin.CustomerModule.CustomerAdd.Views
{
    public partial class Dictionary : ResourceDictionary
    {
        public Dictionary()
        {
        }

        private void btnSendSmsValidateCode_Click(object sender, RoutedEventArgs e)
        {
            var send = sender as System.Windows.Controls.Primitives.ButtonBase;
            if(send == null)
                return;
            var vm = send.DataContext as AddCustomerViewModel;
            if(vm != null)
            {
                if(vm.SendSmsValidateCode())
                {
                    var textBox = send.Tag as FrameworkElement;
                    if(textBox == null)
                        return;
                    // The focus change is queued on the dispatcher so it runs after the click
                    // handling finishes, and it sets both logical and keyboard focus.
                    textBox.Dispatcher.BeginInvoke(new System.Action(() =>
                    { 
                        textBox.Focus();
                        System.Windows.Input.Keyboard.Focus(textBox);
                    }));
                }
            }
        }
    }
}
