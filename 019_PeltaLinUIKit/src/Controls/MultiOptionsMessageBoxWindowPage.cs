/*
 * Shows a message box page whose options come from a MultiOptionsMessageBoxContext, and reports
 * the chosen option back through the context's SelectOptionCommand. Choosing an option, through
 * SelectOptionCommand or through that option's key gesture, reports its id and closes the page.
 * Any other close reports the fixed close-button id instead, and SelectedOptionIndex exposes
 * whatever index the context recorded.
 */
using System.Collections.Generic;
using System.Windows;
using PeltaLin.UIKit.Util;
using PeltaLin.UIKit.Commands;
using System.Windows.Input;
using System.Windows.Automation;
using PeltaLin.UIKit.ShortcutKey;

namespace PeltaLin.UIKit.Controls
{
    public class MultiOptionsMessageBoxWindowPage : MessageBoxBaseWindowPage
    {
        MultiOptionsMessageBoxContext _messageBoxContext;
        internal MultiOptionsMessageBoxWindowPage(MultiOptionsMessageBoxContext messageBoxContext)
        {
            SelectOptionCommand = new RelayCommand<string>(this.SelectOption);
            _messageBoxContext = messageBoxContext;
            SetTitle(_messageBoxContext.Caption);
            SetMessage(_messageBoxContext.Message);
            OptionInfos = _messageBoxContext.OptionInfos;
            AutomationProperties.SetAutomationId(this, "MultiOptionsMessageBoxWindowPage");
            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
        }
        #region OptionInfos
        /// <summary>
        /// Registered read-only so that only this page sets OptionInfos, through the private setter
        /// and the key.
        /// </summary>
        static readonly DependencyPropertyKey OptionInfosPropertyKey =
            DependencyProperty.RegisterReadOnly("OptionInfos", typeof(IEnumerable<MultiOptionsMessageBoxContext.OptionInfo>), typeof(MultiOptionsMessageBoxWindowPage), new PropertyMetadata(null));
        public static readonly DependencyProperty OptionInfosProperty = OptionInfosPropertyKey.DependencyProperty;
        public IEnumerable<MultiOptionsMessageBoxContext.OptionInfo> OptionInfos
        {
            get { return (IEnumerable<MultiOptionsMessageBoxContext.OptionInfo>)GetValue(MultiOptionsMessageBoxWindowPage.OptionInfosProperty); }
            private set { SetValue(OptionInfosPropertyKey, value); }
        }
        #endregion
        #region Commands
        public ICommand SelectOptionCommand { get; private set; }
        #endregion
        internal int SelectedOptionIndex
        {
            get { return _messageBoxContext.SelectedOptionIndex; }
        }

        private void SelectOption(string id)
        {
            CommandExecutor.RunCommand(_messageBoxContext.SelectOptionCommand, id);

            InternalCloseWindow();
        }

        /// <summary>
        /// The flag is true only while CloseWindow runs, so an OnWindowClosing raised from inside
        /// it does not report a second, close-button id after the chosen one.
        /// </summary>
        private void InternalCloseWindow()
        {
            _closeWindowByButtonClick = true;
            CloseWindow();
            _closeWindowByButtonClick = false;
        }

        bool _closeWindowByButtonClick = false;
        /// <summary>
        /// Closing by any other path sends the same close id that MessageController passes to
        /// CreateMessage, and MessageController reads it as Cancel. cancel is never set here, so
        /// closing is not blocked.
        /// </summary>
        protected internal override void OnWindowClosing(ref bool cancel)
        {
            if (!_closeWindowByButtonClick)
            {
                CommandExecutor.RunCommand(_messageBoxContext.SelectOptionCommand, "MultiOptionsMessageBoxContext.Close.Button");
            }
        }

        protected override IEnumerable<ShortcutKeyInfo> ConfigureWindowShortcutKeys()
        {
            if (_messageBoxContext != null)
            {
                var keys = new List<ShortcutKeyInfo>();
                foreach (var option in _messageBoxContext.OptionInfos)
                {
                    if (option.KeyGesture == null)
                        continue;

                    // Each option with a KeyGesture gets a shortcut that runs the page's
                    // SelectOptionCommand, so it reports and closes like choosing the option.
                    // foreach gives each lambda its own option, so every key sends its own id, and
                    // the option keys come before the base keys.
                    keys.Add(new ShortcutKeyInfo(option.KeyGesture, () => CommandExecutor.RunCommand(this.SelectOptionCommand, option.Id)));
                }
                keys.AddRange(base.ConfigureWindowShortcutKeys());
                return keys;
            }
            else
            {
                return base.ConfigureWindowShortcutKeys();
            }
        }
    }
}
