/*
 * Runs the hot-key editing window, using the given HotKeysViewModel as its data context and giving
 * it a reference back to the window. Key presses in the text boxes are passed to the view model,
 * which decides whether each is kept, and typed text is filtered by its first character. A close
 * shortcut bound to CloseCommand is added once the window loads and cleared when it unloads.
 */
namespace PeltaLin.SystemModule.HotKeys.Views
{
    using System.Text.RegularExpressions;
    using System.Windows.Controls;
    using System.Windows.Input;
    using PeltaLin.Domain.Objects;
    using PeltaLin.SystemModule.HotKeys.ViewModels;
    using PeltaLin.UIKit;
    using PeltaLin.UIKit.Controls;
    using PeltaLin.UIKit.ShortcutKey;

    /// <summary>
    /// Interaction logic for HotKeysWindow.xaml
    /// </summary>
    public partial class HotKeysWindow : WindowEx
    {
        public HotKeysWindow(HotKeysViewModel hotKeysViewModel)
        {
            InitializeComponent();
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            this.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
            this.tempViewModel = hotKeysViewModel;
            this.DataContext = hotKeysViewModel;
            hotKeysViewModel.HotKeysWindow = this;

            PeltaLinShortcutKeyInfo keyInfo = new PeltaLinShortcutKeyInfo(HotKeyActionType.Close_HotKeysWindow, tempViewModel.CloseCommand);

            this.ExecuteOneTimeTaskOnControlLoaded(() =>
            {
                this.AddShortcutKeyPreview(keyInfo);
            });

            this.ExecuteOneTimeTaskOnControlUnloaded(() =>
            {
                this.ClearShortcutKey();
            });
        }

        private HotKeysViewModel tempViewModel;

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            TextBox txtSender = sender as TextBox;
            // Shift, Ctrl and Alt keys on their own fall in this range, so they are never sent to
            // the view model.
            if (e.Key >= Key.LeftShift && e.Key <= Key.BrowserBack)
            {
            }
            else
            {
                if (this.tempViewModel != null)
                {
                    bool isDataValid = this.tempViewModel.SetttingHotKey(txtSender.Text, e);
                    // Marking a rejected key handled stops the text box from receiving it.
                    if (!isDataValid)
                        e.Handled = true;
                }
            }
        }

       

        private void TextBoxEx_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The pattern is anchored only at the start, so "a" passes and "-" is blocked.
            if (!Regex.IsMatch(e.Text, "^[A-Za-z0-9]+"))
            {
                e.Handled = true;
            }
        }
    }
}
