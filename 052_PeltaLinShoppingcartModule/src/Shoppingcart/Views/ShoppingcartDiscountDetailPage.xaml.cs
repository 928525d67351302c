/*
 * A dialog page showing discount details. Both the confirm button and the Cancel hotkey close its
 * window.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.ShortcutKey;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.ShoppingcartModule.Shoppingcart.Views
{
    public partial class ShoppingcartDiscountDetailPage : WindowPage
    {
        public ShoppingcartDiscountDetailPage()
        {
            InitializeComponent();
            // The shortcut is registered on Loaded, after the page is in the visual tree.
            this.Loaded += new RoutedEventHandler(ShoppingcartDiscountDetailPage_Loaded);
        }

        void ShoppingcartDiscountDetailPage_Loaded(object sender, RoutedEventArgs e)
        {
            // The Cancel hotkey does the same thing as the confirm button: it closes the window
            // and applies nothing.
            this.AddShortcutKeyPreview(new PeltaLin.Domain.Objects.PeltaLinShortcutKeyInfo(PeltaLin.Domain.Objects.HotKeyActionType.Cancel, new Action(() =>
                {
                    this.CloseWindow();
                })));
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            this.CloseWindow();
        }

    }
}
