/*
 * Lets the user change a cart item's quantity through a numeric up-down, its text box and three
 * hotkeys. Typed text is pushed into the up-down when the text box loses focus. The up-down's
 * ValueChanged handler then passes the new value to the bound
 * ModifyShoppingcartItemQuantityBarItem. The plus-one and minus-one hotkeys call
 * SetQuantityChanged on the item directly. When the item rejects the change, they show any
 * returned message and put the item's valid quantity back into the up-down.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.ShoppingcartModule.Editors.EditorBar.Models;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.ShortcutKey;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PeltaLin.ShoppingcartModule.Editors.EditorBar.Views
{
    public partial class ItemQuantityBarItemControl : Grid
    {
        public ItemQuantityBarItemControl()
        {
            InitializeComponent();
            NumericUpDownQuantiy.ValueChanged += ItemQuantityBarItemControl_ValueChanged;
            this.Loaded += ItemQuantityBarItemControl_Loaded;
        }

        private void ItemQuantityBarItemControl_Loaded(object sender, RoutedEventArgs e)
        {
            //更改商品数量快捷键
            this.AddShortcutKeyPreview(new PeltaLinShortcutKeyInfo(HotKeyActionType.ChangeProductCount, OnHotKeyChangeProductCount));
            //商品减1快捷键
            this.AddShortcutKeyPreview(new PeltaLinShortcutKeyInfo(HotKeyActionType.ProductMinusOne, OnProductMinusOne));
            //商品加1快捷键
            this.AddShortcutKeyPreview(new PeltaLinShortcutKeyInfo(HotKeyActionType.ProductAddOne, OnProductAddOne));
        }

        void OnProductMinusOne()
        {
            // The hotkey does nothing unless the up-down's DataContext is the quantity bar item.
            if (NumericUpDownQuantiy.DataContext is ModifyShoppingcartItemQuantityBarItem item)
            {
                // A disabled item ignores the hotkey silently, without any alert.
                if (!item.Enable())
                    return;
                // The step starts from the item's own Quantity, not from the text shown; a
                // quantity of 3 requests 2.
                var newQuantity = item.Quantity - 1;
                string msg;
                if (!item.SetQuantityChanged(newQuantity, out msg))
                {
                    if (!string.IsNullOrEmpty(msg))
                    {
                        var messageController = InstanceFactory.Current.GetInstance<IMessageController>();
                        messageController.SetOwner(this);
                        messageController.Alert(msg);
                    }
                    // SetCurrentValue keeps any binding on Value. If the value differs, this
                    // raises ValueChanged, which passes the valid quantity on through
                    // SetNewQuantity.
                    NumericUpDownQuantiy.SetCurrentValue(NumericUpDown.ValueProperty, (double)item.GetValidQuantity());
                }
            }
        }

        void OnProductAddOne()
        {
            if (NumericUpDownQuantiy.DataContext is ModifyShoppingcartItemQuantityBarItem item)
            {
                if (!item.Enable())
                    return;
                // Mirrors OnProductMinusOne with a step of +1; a quantity of 3 requests 4.
                var newQuantity = item.Quantity + 1;
                string msg;
                if (!item.SetQuantityChanged(newQuantity, out msg))
                {
                    if (!string.IsNullOrEmpty(msg))
                    {
                        var messageController = InstanceFactory.Current.GetInstance<IMessageController>();
                        messageController.SetOwner(this);
                        messageController.Alert(msg);
                    }
                    NumericUpDownQuantiy.SetCurrentValue(NumericUpDown.ValueProperty, (double)item.GetValidQuantity());
                }
            }
        }



        /// <summary>
        /// Only moves focus to the text box; the quantity is applied later, when the text is
        /// committed.
        /// </summary>
        void OnHotKeyChangeProductCount()
        {
            txtQuantity.Focus();
        }

        private void ItemQuantityBarItemControl_ValueChanged(object sender, DoubleValueChangedEventArgs e)
        {
            // Values changed while the DataContext is something else are dropped.
            if (!(NumericUpDownQuantiy.DataContext is ModifyShoppingcartItemQuantityBarItem item))
            {
                return;
            }
            // The double from the up-down is converted to decimal for the item.
            item.SetNewQuantity((decimal)e.NewValue);
        }

        private void txtQuantity_LostFocus(object sender, RoutedEventArgs e)
        {
            double value;
            // Parsed text goes through the up-down, so it takes the same ValueChanged path. Text
            // that does not parse, such as an empty box, restores the item's current quantity
            // instead.
            if (double.TryParse(txtQuantity.Text, out value))
            {
                NumericUpDownQuantiy.SetCurrentValue(NumericUpDown.ValueProperty, value);
            }
            else
            {
                if (NumericUpDownQuantiy.DataContext is ModifyShoppingcartItemQuantityBarItem item)
                    NumericUpDownQuantiy.SetCurrentValue(NumericUpDown.ValueProperty, (double)item.Quantity);
            }
        }

        private void NumericUpDownQuantiy_Click(object sender, RoutedEventArgs e)
        {
            // Raises LostFocus on the text box so its lost-focus handling also runs when the
            // up-down is clicked.
            txtQuantity.RaiseEvent(new RoutedEventArgs(Control.LostFocusEvent));
        }

        private void NumericUpDownQuantiy_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Marking the event handled and moving focus keeps keyboard input in the text box
            // whenever the up-down would take focus.
            e.Handled=true;
            txtQuantity.Focus();
        }
    }
}
