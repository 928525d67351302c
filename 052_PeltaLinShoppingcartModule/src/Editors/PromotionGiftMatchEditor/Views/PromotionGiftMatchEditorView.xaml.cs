/*
 * Code-behind for the general gift editor dialog used by Type 3 gift matches and by redemption
 * matches. On load it hands this window's handle to the view model, and the item buttons forward
 * removal and editing to each item's view model. Only the confirm handler sets DialogResult, so
 * any other close makes the calling handler run CancelItems.
 */
using PeltaLin.ShoppingcartModule.PromotionGiftMatchEditor;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.UIKit.Util;
using PeltaLin.Core;

namespace PeltaLin.ShoppingcartModule.Editors.PromotionGiftMatchEditor.Views
{
    public partial class PromotionGiftMatchEditorView : WindowEx
    {
        public PromotionGiftMatchEditorView()
        {
            InitializeComponent();
            Loaded += PromotionGiftMatchEditorView_Loaded;
        }

        void PromotionGiftMatchEditorView_Loaded(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as PromotionGiftMatchEditorViewModel;
            if (vm != null)
            {
                // GetValueOrDefault yields IntPtr.Zero when the window has no handle.
                vm.WindowHandle = this.GetWindowHandle().GetValueOrDefault();
            }
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            var btnRemove = sender as Button;
            if (btnRemove != null)
            {
                var vm = btnRemove.DataContext as PromotionGiftMatchItemViewModel;
                if (vm != null)
                {
                    vm.Remove();
                }
            }
        }

        private void btnItem_Click(object sender, RoutedEventArgs e)
        {
            var btnItem = sender as Button;
            if (btnItem != null)
            {
                var vm = btnItem.DataContext as PromotionGiftMatchItemViewModel;
                if (vm != null)
                {
                    vm.OpenItemEditor();
                }
            }
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            var btnItem = sender as Button;
            if (btnItem != null)
            {
                var vm = btnItem.DataContext as PromotionGiftMatchEditorViewModel;
                if (vm != null)
                {
                    string msg;
                    // A failed Confirm keeps the dialog open and shows the message with this
                    // window as its owner.
                    if (!vm.Confirm(out msg))
                    {
                        var msgController = InstanceFactory.Current.GetInstance<IMessageController>();
                        msgController.SetOwner(this);
                        msgController.Alert(msg);
                    }
                    else
                    {
                        // A true result is what lets the handler check out without calling
                        // CancelItems.
                        this.DialogResult = true;
                        this.Close();
                    }
                }
            }
        }
    }
}
