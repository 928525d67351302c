/*
 * Edits the hot key of one product item through a copy, so a cancelled edit leaves the item
 * unchanged. The constructor copies the item's name, PLU and hot key into bindable properties.
 * Each setter raises a change notification through the selector-based helper. Only the confirm
 * command writes the edited hot key back to the item. Both commands set the page's dialog result
 * and then navigate back one page.
 */
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Core;
using PosTouch.Views;
using System.Linq.Expressions;
using System.Windows.Forms;

namespace PosTouch.ViewModels
{
    public class HotKeySettingViewModel : BaseWinFormViewModel<HotKeySettingViewModel>
    {
        /// <summary>
        /// A null item throws when its Name is read, before any property is set.
        /// </summary>
        public HotKeySettingViewModel(ProductItemViemModel item) : base()
        {
            productItem = item;
            ProductName = item.Name;
            Plu = item.Plu;
            HotKeyCode = item.HotKey;
        }
        /// <summary>
        /// This is the item whose HotKey is overwritten on confirm.
        /// </summary>
        private ProductItemViemModel productItem { get; set; }

        private string productName;

        public string ProductName
        {
            get
            {
                return productName;
            }
            set
            {
                productName = value;
                NotifyPropertyChanged(O => O.ProductName);
            }
        }

        private string plu;

        public string Plu
        {
            get
            {
                return plu;
            }
            set
            {
                plu = value;
                NotifyPropertyChanged(O => O.Plu);
            }
        }

        private int? hotKeyCode;

        /// <summary>
        /// The value is nullable, so null can be written back to the item.
        /// </summary>
        public int? HotKeyCode
        {
            get
            {
                return hotKeyCode;
            }
            set
            {
                hotKeyCode = value;
                NotifyPropertyChanged(O => O.HotKeyCode);
            }
        }

        public IViewCommand BackCommand
        {
            get
            {
                // Each read of the property builds a new command instance.
                return new ActionCommand(obj =>
                {
                    // The result is set before navigating back, so the caller can read Cancel once
                    // this page closes.
                    CurrentPage.PageDialogResult = DialogResult.Cancel;
                    ViewLocator.Back(1);
                });
            }
        }

        public IViewCommand SureCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Only this command copies the edited value back; ProductName and Plu are
                    // never written to the item.
                    productItem.HotKey = HotKeyCode;
                    CurrentPage.PageDialogResult = DialogResult.OK;
                    ViewLocator.Back(1);
                });
            }
        }
    }

}
