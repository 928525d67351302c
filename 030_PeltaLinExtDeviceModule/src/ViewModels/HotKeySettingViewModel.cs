/*
 * Lets a dialog edit a product item's hot key on a local copy, showing the item's name and PLU
 * read-only; the item itself changes only when ConfirmClick runs.
 */
using PeltaLin.Core;

namespace PeltaLin.ExtDeviceModule.ViewModels
{
    public class HotKeySettingViewModel : Bindable
    {
        private int? hotKeyCode;

        public HotKeySettingViewModel(ProductItemViemModel item)
        {
            productItem = item;

            HotKeyCode = item.HotKey;
        }

        private ProductItemViemModel productItem { get; set; }

        public string ProductName
        {
            get { return productItem.Name; }
        }

        public string Plu
        {
            get { return productItem.Plu; }
        }

        public int? HotKeyCode
        {
            get { return hotKeyCode; }
            set
            {
                hotKeyCode = value;

                RaiseNotifyPropertyChanged("HotKeyCode");
            }
        }

        public void ConfirmClick()
        {
            // Copies the pending value back, including null, overwriting whatever hot key the item
            // held.
            productItem.HotKey = HotKeyCode;
        }
    }
}
