/*
 * Code-behind for a WPF user control that binds to an AddAppointmentViewModel and limits certain
 * text boxes to numeric input. ViewBinding stores the view model as the DataContext and also in a
 * field, so that pressing Return in the search box can run its SearchCustomerCommand. Numeric
 * filtering works in two stages: KeyDown lets only digit and decimal-point keys through, and
 * TextChanged undoes any insertion, such as a paste, that leaves text double.TryParse rejects.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PosTouch.ViewModels;
using PosTouch.ViewModels.Appointment;
using System;
using PosTouch.ViewModels.Appointment.AppointmentForMotherAndBaby;

namespace PosTouch.Views.ChildViews.Appointment.AppointmentForMotherAndBaby
{
    /// <summary>
    /// 家庭美容宠物新增预约
    /// </summary>
    public partial class AddAppointmentView : UserControl, IWPFView
    {
        /// <summary>
        /// Assigned only by ViewBinding, so it stays null until an AddAppointmentViewModel has been
        /// bound.
        /// </summary>
        AddAppointmentViewModel ViewModel;
        public AddAppointmentView()
        {
            InitializeComponent();
        }
        #region IWPFView Implement

        public IPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(Object viewModel)
        {
            // Any other type is ignored, and both DataContext and the field keep their previous
            // values.
            if (viewModel is AddAppointmentViewModel)
            {
                this.DataContext = viewModel;
                ViewModel = (AddAppointmentViewModel)viewModel;
            }
        }
        #endregion

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                ViewCommandExecutor.RunCommand(ViewModel.SearchCustomerCommand);
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            var textbox = sender as TextBox;
            if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || e.Key == Key.Decimal)
            {
                // Only one decimal point is allowed: with the text "1.5", the keypad Decimal key
                // is marked handled and dropped.
                if (textbox.Text.Contains(".") && e.Key == Key.Decimal)
                {
                    e.Handled = true;
                }
                else
                    e.Handled = false;
            }
            else if (((e.Key >= Key.D0 && e.Key <= Key.D9) || e.Key == Key.OemPeriod) && (e.KeyboardDevice.Modifiers != ModifierKeys.Shift))
            {
                // Top-row digits and the period reach this branch only when the modifiers are not
                // exactly Shift, because Shift with these keys types symbols.
                if (textbox.Text.Contains(".") && e.Key == Key.OemPeriod)
                {
                    e.Handled = true;
                }
                else
                    e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textbox = sender as TextBox;

            var ml = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(ml, 0);

            //获取改变内容的偏移   
            var offset = ml[0].Offset;
            // Example: typing "a" after "12" gives "12a" at offset 2 with one added character;
            // parsing fails, that character is removed, and the caret returns to offset 2.
            if (ml[0].AddedLength > 0)
            {
                double num = 0;
                if (double.TryParse(textbox.Text, out num) == false)
                {
                    //非数字字符，撤销本次输入   
                    textbox.Text = textbox.Text.Remove(offset, ml[0].AddedLength);
                    //光标定位到偏移处，即当前输入处  
                    textbox.Select(offset, 0);
                }
            }
        }
    }
}
