/*
 * Page for batch-setting quantities of option detail products from a numeric keyboard. On confirm,
 * the page asks the view model to apply the batch selection. It closes on success. On failure it
 * alerts any message returned and stays open.
 */
using PeltaLin.Core;
using PeltaLin.ShoppingcartModule.Editors.PromotionComboGroupEditor.ViewModels;
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PeltaLin.ShoppingcartModule.Editors.PromotionComboGroupEditor.Views
{
    /// <summary>
    /// 选项明细商品编辑器
    /// </summary>
    public partial class ProductAttributeNumEditorPage : WindowPage
    {
        public ProductAttributeNumEditorPage()
        {
            InitializeComponent();
            // Routes the keyboard's confirm key into OnConfirm instead of a XAML binding.
            numericKeyboard.ConfirmCommand = new ActionCommand(OnConfirm);
        }

        private void OnConfirm(object obj)
        {
            var vm = this.DataContext as PackageProductEditorViewModel;
            if (vm == null)
            {
                return;
            }
            string alertMsg;
            // A false result with an empty message keeps the page open silently.
            if (!vm.OnAttributeBatchSelectConfirm(out alertMsg))
            {
                if (!string.IsNullOrEmpty(alertMsg))
                {
                    var message = Core.InstanceFactory.Current.GetInstance<IMessageController>();
                    message.SetOwner(this);
                    message.Alert(alertMsg);
                }
            }
            else
            {
                CloseWindow();
            }
        }

        /// <summary>
        /// Handles only a typed "." by marking it handled. All other input passes through.
        /// </summary>
        private void NumericUpDown_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (e.Text == ".")
            {
                //批量修改不支持小数点
                e.Handled = true;
            }
        }
    }
}
