/*
 * A catering header for the cart. On load it registers a guider hotkey, Alt+Z by default, which
 * runs the cart view model's guider-selection command.
 */
using PeltaLin.ShoppingcartModule.Shoppingcart.ViewModels;
using PeltaLin.UIKit.ShortcutKey;
using PeltaLin.UIKit.Util;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PeltaLin.ShoppingcartModule.Shoppingcart.Views
{
    public partial class ShoppingcartCateringHeaderView : UserControl 
    {
        public ShoppingcartCateringHeaderView()
        {
            this.InitializeComponent();
            // The hotkey is added on Loaded, once the control is in the visual tree.
            this.Loaded += new RoutedEventHandler(ShoppingcartCateringHeaderView_Loaded);
        }

        void ShoppingcartCateringHeaderView_Loaded(object sender, RoutedEventArgs e)
        {
            // DefaultShortcutKey sets Alt+Z as the starting binding for this action.
            this.AddShortcutKeyPreview(new PeltaLin.Domain.Objects.PeltaLinShortcutKeyInfo(PeltaLin.Domain.Objects.HotKeyActionType.ShoppingcatGuider, OnSelectedGuider)
            {
                DefaultShortcutKey = new ShortcutKey(Key.Z, ModifierKeys.Alt)
            });
        }

        void OnSelectedGuider()
        {
            // If DataContext is not a ShoppingcartViewModel, the hotkey does nothing.
            ShoppingcartViewModel vm = this.DataContext as ShoppingcartViewModel;
            if (vm != null)
            {
                CommandExecutor.RunCommand(vm.SelectGuiderCommand);
            }
        }

    }
}
