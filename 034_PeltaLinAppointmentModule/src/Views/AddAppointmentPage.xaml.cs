/*
 * Code-behind for a second appointment form on the same view model. Pressing Return in the
 * customer box asks the view model to look up a customer. A pair of handlers limits numeric text
 * boxes to text that parses as a double: the KeyDown handler blocks keys, and the TextChanged
 * handler undoes any addition that still makes the text fail to parse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.UIKit.Controls;
using PeltaLin.AppointmentModule.ViewModels;
using PeltaLin.UIKit;

namespace PeltaLin.AppointmentModule.Views
{
    public partial class AddAppointmentPage : WindowPage
    {
        private AddAppointmentViewModel _addAppointmentViewModel;

        public AddAppointmentPage()
        {
            InitializeComponent();
        }

        public AddAppointmentPage(AddAppointmentViewModel addAppointmentViewModel)
        {
            InitializeComponent();

            _addAppointmentViewModel = addAppointmentViewModel;
            this.DataContext = _addAppointmentViewModel;
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();

            // The view model receives the page's navigation service once the page has loaded.
            _addAppointmentViewModel.navigationWindowService = this.NavigationWindowService;
        }


        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                _addAppointmentViewModel.SelectCustomer();
            }
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            var txtbox = sender as TextBox;
            // Numpad digits and the numpad decimal key pass through, but a second decimal point is
            // blocked when the text already contains one.
            if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || e.Key == Key.Decimal)
            {
                //小数点
                if (txtbox.Text.Contains(".") && e.Key == Key.Decimal)
                {
                    e.Handled = true;
                    return;
                }
                e.Handled = false;
                return;
            }
            else if ((e.Key >= Key.D0 && e.Key <= Key.D9) || e.Key == Key.OemPeriod)
            {
                // Top-row digits and the period are allowed unless the modifiers are exactly
                // Shift, which keeps shifted symbols out.
                if (e.KeyboardDevice.Modifiers != ModifierKeys.Shift)
                {
                    //小数点
                    if (txtbox.Text.Contains(".") && e.Key == Key.OemPeriod)
                    {
                        e.Handled = true;
                        return;
                    }
                    e.Handled = false;
                    return;
                }
            }
            // Every key not allowed above is marked handled, which stops it here.
            e.Handled = true;
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var txtbox = sender as TextBox;
            TextChange[] change = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(change, 0);
            // Only the first change is examined, since typing or pasting produces one insertion.
            int offset = change[0].Offset;
            if (change[0].AddedLength > 0)
            {
                double num = 0;
                // Parsing uses the current culture. For example, typing "a" after "12" gives
                // "12a", which fails, so the "a" is removed.
                if (!Double.TryParse(txtbox.Text, out num))
                {
                    // Setting Text fires this handler again, this time with the whole text
                    // replaced by "12". That parses, so nothing more happens and the handler does
                    // not loop.
                    txtbox.Text = txtbox.Text.Remove(offset, change[0].AddedLength);
                    txtbox.Select(offset, 0);
                }
            }
        }
    }
}
