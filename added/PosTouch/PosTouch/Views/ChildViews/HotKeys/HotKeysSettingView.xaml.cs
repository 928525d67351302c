/*
 * Turns a key press in a hot key's box into that hot key's keys. ViewBinding keeps the view model
 * in a field. The key handler converts the WPF key and modifiers into the Windows Forms and
 * KeyModifiers values that SetHotKey takes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels;

namespace PosTouch.Views.ChildViews.HotKeys
{
    /// <summary>
    /// The hot key settings of HotKeysSettingPage: a key pressed in a hot key's box becomes its keys
    /// (HotKeysSettingViewModel.SetHotKey); a refusal is shown to the cashier.
    /// </summary>
    public partial class HotKeysSettingView : UserControl, IWPFView
    {
        /// <summary>
        /// Set by ViewBinding. It is null until then, or when a different type is bound, and the
        /// key handler then leaves the key alone.
        /// </summary>
        private HotKeysSettingViewModel tempViewModel;

        public HotKeysSettingView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            tempViewModel = viewModel as HotKeysSettingViewModel;
            if (tempViewModel != null)
            {
                DataContext = tempViewModel;
            }
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var item = (sender as FrameworkElement)?.DataContext as HoteKeysItem;
            if (tempViewModel == null || item == null) return;
            // While Alt is held, WPF reports Key.System and puts the real key in SystemKey, so
            // Alt+F4 is read as F4.
            var key = e.Key == Key.System ? e.SystemKey : e.Key;
            // Both sides use virtual-key codes, so the code passes across unchanged.
            var formsKey = (System.Windows.Forms.Keys)KeyInterop.VirtualKeyFromKey(key);
            string msg;
            // The modifier flags are cast by value. A refusal with an empty message is silent.
            if (!tempViewModel.SetHotKey(item, (KeyModifiers)(int)Keyboard.Modifiers, formsKey, out msg) && !string.IsNullOrEmpty(msg))
            {
                AppMessageBox.Show(msg);
            }
            // Marking the key handled keeps it from being typed into the box as text.
            e.Handled = true;
        }
    }
}
