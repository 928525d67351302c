/*
 * Numeric entry dialog for a replacement quantity. Callers set Minimum, Maximum and Value, show
 * the dialog, and read Value back. Confirm sets the result to OK.
 */
using PeltaLin.Core;
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.ShoppingcartModule.Editors.PromotionComboGroupEditor.Views
{
    /// <summary>
    /// SetReplaceQuantityPage.xaml 的交互逻辑
    /// </summary>
    public partial class SetReplaceQuantityPage : WindowPage
    {
        public SetReplaceQuantityPage()
        {
            InitializeComponent();
            // Only the keyboard confirm key sets DialogResult to OK. Closing any other way leaves
            // it unset.
            numericKeyboard.ConfirmCommand = new ActionCommand(OnConfirm);
        }
        private void OnConfirm(object obj)
        {
            DialogResult = UIKit.Controls.MessageBoxResult.OK;
            this.CloseWindow();
        }

        /// <summary>
        /// These properties pass straight through to the inner NumericUpDown, so range and value
        /// stay in the control.
        /// </summary>
        public double Maximum
        {
            get { return numericUpDown.Maximum; }
            set { numericUpDown.Maximum = value; }
        }

        public double Minimum
        {
            get { return numericUpDown.Minimum; }
            set { numericUpDown.Minimum = value; }
        }

        public double Value
        {
            get { return numericUpDown.Value; }
            set { numericUpDown.Value = value; }
        }
    }
}
