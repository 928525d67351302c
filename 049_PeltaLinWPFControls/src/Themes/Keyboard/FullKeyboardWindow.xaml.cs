/*
 * Provides a single shared on-screen keyboard window docked along the bottom of the primary
 * screen. A caller runs Init to set the title, starting text and a callback, and Init also loads
 * the dark-theme and number-pad choices from the system setting repository. When the embedded
 * keyboard confirms, the window passes the typed text to the callback, clears the box and hides
 * unless it is set to stay visible. The settings popup and the language and cursor buttons change
 * the theme, the number pad, the IME state or the caret, and each check box change is saved back
 * to the repository.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.WPFControls.Themes.Keyboard;
using System;
using System.Linq;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PeltaLin.WPFControls.Themes.Keyboard
{
    /// <summary>
    /// FullKeyboardWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FullKeyBoardWindow : Window
    {
        #region 单例设计
        /// <summary>
        /// Created on the first read of Current and reused after that, so state left by one Init
        /// stays until the next Init.
        /// </summary>
        private static FullKeyBoardWindow current;

        public FullKeyBoardWindow()
        {
            InitializeComponent();
            Left = 0;
            // Spans the primary screen's working-area width less 2 pixels, and sits at the bottom:
            // with a 1080-pixel screen and a 300-pixel Height, Top is 780.
            Width = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width - 2;
            Top = SystemParameters.PrimaryScreenHeight - Height;
            // This runs before Init has read the theme setting, so it styles the language buttons
            // from the check box's state at construction; SetDarkTheme and SetLightTheme run it
            // again later.
            RefreshSettingBtn(InputMethod.Current.ImeState == InputMethodState.On);
        }

        /// <summary>
        /// Call this before each showing; it resets the title, text, callback and display mode left
        /// by the previous caller.
        /// </summary>
        public void Init(string title, Action<string> action, string oldText = "", string hint = "", bool isAlwaysDisplay=false)
        {
            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            // Only a stored "1" turns the dark theme on, and a missing setting counts as "0". The
            // theme is also applied explicitly below, because setting IsChecked raises Checked or
            // Unchecked only when the value actually changes.
            cbDarkTheme.IsChecked = systemSettingRepository.GetValue(SystemSettingKey.IsDarkThemeCommonKeyboard, "0") == "1";
            if (cbDarkTheme.IsChecked == true)
                SetDarkTheme();
            else
                SetLightTheme();
            // Unlike the theme, the number pad defaults to on ("1") when nothing is stored.
            cbsOpenNumberKeyborad.IsChecked = systemSettingRepository.GetValue(SystemSettingKey.IsCommonKeyboardWithNumber, "1") == "1";
            this.tbTitle.Text = title;
            this.txtInput.Text = oldText;
            // Selecting the old text lets the first key typed replace it instead of appending to
            // it.
            if (!string.IsNullOrEmpty(oldText))
                txtInput.SelectAll();
            this.confirmAction = action;
            // Hands the keyboard a newly built command, so the keyboard's confirm key goes through
            // this window's confirm, clear and hide sequence.
            this.keyboard.ConfirmCommand = ConfirmCommand;
            IsAlwaysDisplay = isAlwaysDisplay;
        }

        public string GetTitle()
        {
            return this.tbTitle.Text;
        }

        public string GetInputKey()
        {
            return this.txtInput.Text;
        }

        private bool IsAlwaysDisplay { get;set; }
        

        public static FullKeyBoardWindow Current
        {
            get
            {

                if (current == null)
                {
                    current = new FullKeyBoardWindow();
                }
                return current;
            }
        }
        #endregion

        private Action<string> confirmAction { get; set; }

        /// <summary>
        /// Each read builds a new command whose key argument is ignored. Confirm must run before
        /// Clear so the callback receives the typed text and not an empty string.
        /// </summary>
        private ICommand ConfirmCommand
        {
            get
            {
                return new ActionCommand<string>((key) =>
                {
                    this.Confirm();
                    this.txtInput.Clear();
                    if (!IsAlwaysDisplay)
                        this.Hide();

                }, true);
            }
        }

        /// <summary>
        /// 关闭键盘
        /// </summary>
        public void CloseKeyboard()
        {
            // Discards the typed text without invoking confirmAction, unlike the confirm command.
            txtInput.Clear();
            Hide();
        }

        /// <summary>
        /// 【确定】事件
        /// </summary>
        public void Confirm()
        {
            // The callback is null until Init has run, and in that case confirming does nothing.
            if (confirmAction != null)
            {
                confirmAction(this.txtInput.Text);
            }
        }


        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            // Focuses the text box when the window loads, so that keystrokes land in the text box.
            System.Windows.Input.Keyboard.Focus(this.txtInput);
        }

        private void btnPreCursor_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Moves focus back to the text box, then presses the keyboard's own key item whose
            // KeyText is "Left". If no such item exists, only the focus changes.
            System.Windows.Input.Keyboard.Focus(txtInput);
            var allKeys = KeyItemManager.Current().KeyItems;
            var leftKey = allKeys.FirstOrDefault(T => T.KeyText == "Left");
            if (leftKey != null)
            {
                leftKey.KeyPress();
            }
        }

        private void btnNextCursor_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Same as the left button, but presses the key item whose KeyText is "Right".
            System.Windows.Input.Keyboard.Focus(txtInput);
            var allKeys = KeyItemManager.Current().KeyItems;
            var rightKey = allKeys.FirstOrDefault(T => T.KeyText == "Right");

            if (rightKey != null)
            {
                rightKey.KeyPress();
            }
        }

        private void btnEn_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Switches the IME off, then restyles the buttons so the English button shows as the
            // active one.
            InputMethod.Current.ImeState = InputMethodState.Off;
            RefreshSettingBtn(false);
        }

        private void btnCn_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            InputMethod.Current.ImeState = InputMethodState.On;
            RefreshSettingBtn(true);
            
        }

        private void RefreshSettingBtn(bool isCn)
        {
            // Chooses between the dark and light button styles from the theme check box's current
            // state. Because of this, the theme methods call this method again after every theme
            // switch.
            Style checkedStyle = cbDarkTheme.IsChecked == true ? (Style)FindResource("Keyboard.SettingButton.Checked.DarkTheme") : (Style)FindResource("Keyboard.SettingButton.Checked");
            Style unCheckedStyle = cbDarkTheme.IsChecked == true ? (Style)FindResource("Keyboard.SettingButton.UnChecked.DarkTheme") : (Style)FindResource("Keyboard.SettingButton.UnChecked");
            if (isCn)
            {
                btnEn.Style = unCheckedStyle;
                btnCn.Style = checkedStyle;
            }
            else
            {
                btnEn.Style = checkedStyle;
                btnCn.Style = unCheckedStyle;
            }
        }

        private void btnClose_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Closes the popup and hides the window, but unlike CloseKeyboard it leaves the typed
            // text in place for the next showing.
            popupSetting.IsOpen = false;
            Hide();
        }

        private void btnSetting_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            popupSetting.IsOpen = !popupSetting.IsOpen;
        }

        private void cbsOpenNumberKeyborad_Checked(object sender, RoutedEventArgs e)
        {
            // Each check box handler applies its change, closes the popup and saves "1" or "0", so
            // the choice carries over to the next Init.
            keyboard.IsOpenNumberKeyborad = true;
            popupSetting.IsOpen = false;
            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            systemSettingRepository.Set(SystemSettingKey.IsCommonKeyboardWithNumber, "1", "");
        }

        private void cbsOpenNumberKeyborad_Unchecked(object sender, RoutedEventArgs e)
        {
            keyboard.IsOpenNumberKeyborad = false;
            popupSetting.IsOpen = false;
            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            systemSettingRepository.Set(SystemSettingKey.IsCommonKeyboardWithNumber, "0", "");
        }

        private void cbDarkTheme_Checked(object sender, RoutedEventArgs e)
        {
            SetDarkTheme();
            popupSetting.IsOpen = false;
            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            systemSettingRepository.Set(SystemSettingKey.IsDarkThemeCommonKeyboard, "1", "");
        }

        private void cbDarkTheme_Unchecked(object sender, RoutedEventArgs e)
        {
            SetLightTheme();
            popupSetting.IsOpen = false;
            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            systemSettingRepository.Set(SystemSettingKey.IsDarkThemeCommonKeyboard, "0", "");
        }

        private void SetDarkTheme()
        {
            // Swaps the background, the keyboard style, the cursor buttons, the title and the
            // input colours to their dark resources, all looked up by key.
            pContent.Background = (SolidColorBrush)FindResource("CommonKeyboardDarkThemeBackgroundBrush");
            keyboard.Style = (Style)FindResource("FullKeyboard.DarkTheme");
            btnPreCursor.Style = btnNextCursor.Style = (Style)FindResource("Keyboard.OprateButton.DarkTheme");
            btnPreCursor.Foreground = btnNextCursor.Foreground = (SolidColorBrush)FindResource("ForegroundWhiteBrush");

            bdTitle.Background = (SolidColorBrush)FindResource("White5Brush");
            tbTitle.Foreground = (SolidColorBrush)FindResource("ForegroundWhiteBrush");

            txtInput.Background = (SolidColorBrush)FindResource("White6Brush");
            txtInput.Foreground = (SolidColorBrush)FindResource("ForegroundWhiteBrush");

            // In the dark theme the close and setting buttons take the dark checked style.
            btnClose.Style = btnSetting.Style = (Style)FindResource("Keyboard.SettingButton.Checked.DarkTheme");
            RefreshSettingBtn(InputMethod.Current.ImeState == InputMethodState.On);
        }

        private void SetLightTheme()
        {
            pContent.Background = (SolidColorBrush)FindResource("CommonKeyboardBackgroundBrush");
            keyboard.Style = (Style)FindResource("FullKeyboard");
            btnPreCursor.Style = btnNextCursor.Style = (Style)FindResource("Keyboard.OprateButton");
            btnPreCursor.Foreground = btnNextCursor.Foreground = (SolidColorBrush)FindResource("Text.Regular");

            bdTitle.Background = (SolidColorBrush)FindResource("Gray7Brush");
            tbTitle.Foreground = (SolidColorBrush)FindResource("Text.Regular");

            txtInput.Foreground = (SolidColorBrush)FindResource("Text.Main");
            txtInput.Background = (SolidColorBrush)FindResource("White1Brush");

            // In the light theme the language buttons are restyled before the close and setting
            // buttons take the light checked style.
            RefreshSettingBtn(InputMethod.Current.ImeState == InputMethodState.On);
            btnClose.Style = btnSetting.Style = (Style)FindResource("Keyboard.SettingButton.Checked");
        }
    }
}
