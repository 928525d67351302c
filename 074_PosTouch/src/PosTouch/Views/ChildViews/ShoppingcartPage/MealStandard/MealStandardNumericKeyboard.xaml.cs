/*
 * Dialog for entering a meal-standard amount. The text box takes focus at once, and the on-screen
 * keyboard's cancel and confirm commands either close the window or store the parsed amount and
 * accept.
 */
using PeltaLin.UIKit;
using PeltaLin.UIKit.Commands;
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.ShoppingcartPage.MealStandard
{
    /// <summary>
    /// MealStandardNumericKeyboard.xaml 的交互逻辑
    /// </summary>
    public partial class MealStandardNumericKeyboard : WindowEx
    {
        public decimal mealStandardNumeric;
        public MealStandardNumericKeyboard()
        {
            InitializeComponent();
            MealStandardNumeric.Focusable = true;
            MealStandardNumeric.Focus();
            this.KeyboardCtrl.CancelCommand = new RelayCommand(CancelHandler);
            this.KeyboardCtrl.ConfirmCommand = new RelayCommand(ConfirmHandler);
        }

        private void CancelHandler()
        {
            this.Close();
        }

        private void ConfirmHandler()
        {
            // Text that does not parse leaves the field at 0, which the caller still receives.
            // Setting DialogResult closes the dialog and makes ShowDialog return true.
            decimal.TryParse(MealStandardNumeric.Text, out mealStandardNumeric);
            DialogResult = true;
        }
    }
}
