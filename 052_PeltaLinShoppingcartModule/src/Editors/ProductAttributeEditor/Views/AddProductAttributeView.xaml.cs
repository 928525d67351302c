/*
 * Dialog for the add-attribute form. One button just closes the window. The other saves through
 * the AddProductAttributeViewModel in DataContext, alerts the outcome, and closes with
 * DialogResult true only on success. The sell-limit field rejects decimal-point keys.
 */
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.ShoppingcartModule.Editors.ProductAttributeEditor.ViewModels;
using PeltaLin.Core;

namespace PeltaLin.ShoppingcartModule.Editors.ProductAttributeEditor.Views
{
    /// <summary>
    /// AddProductAttributeView.xaml 的交互逻辑
    /// </summary>
    public partial class AddProductAttributeView : WindowEx
    {
        public AddProductAttributeView()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            var model = this.DataContext as AddProductAttributeViewModel;
            if (model == null)
                return;
            var instance = InstanceFactory.Current.GetInstance<IMessageController>();
            instance.SetOwner(this);
            // The out argument replaces this default before it is read, so the alert shows
            // whatever SaveProductAttribute set, which may be empty.
            string msg = "新增口味项失败!".Localize("PeltaLin.ShoppingcartModule");
            if(!model.SaveProductAttribute(out msg))
            {
                instance.Alert(msg);
                return;
            }
            instance.Alert("新增口味项成功!".Localize("PeltaLin.ShoppingcartModule"));
            this.DialogResult = true;
            this.Close();
        }

        private void numericUpDownLimitForSell_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Both the main-keyboard period and the numpad decimal key are blocked, so only whole
            // numbers can be typed as the limit.
            if (e.Key == Key.OemPeriod || e.Key == Key.Decimal)
                e.Handled = true;
        }
    }
}
