/*
 * Builds view models for a message box with a caption, message lines and selectable options,
 * created from outside only through the CreateMessage factories. The string overload wraps each
 * name in an OptionInfo, mapping the close identifier to the shared Escape-bound option, then
 * passes the result to the OptionInfo overload. That overload keeps every button for lookup but
 * exposes only the non-close ones as OptionInfos. Executing SelectOptionCommand with an Id records
 * that button's position in the full list as SelectedOptionIndex, or -1 when none matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using PeltaLin.Core;

namespace PeltaLin.PaymentModule
{
    public class MessageBoxViewModel:Bindable
    {
        public class OptionInfo
        {
            public string OptionName { get; set; }
            /// <summary>
            /// Each option gets a fresh GUID as its Id so the select command can find it, while the
            /// internal setter lets the close option carry a fixed Id instead.
            /// </summary>
            public string Id { get; internal set; } = Guid.NewGuid().ToString();
            public KeyGesture KeyGesture { get; set; }
            public bool IsEnabled { get; set; } = true;
            public bool? IsPreference { get; set; }
        }

        private string _caption = string.Empty;
        private IEnumerable<string> _messages = new List<string>();
        private IEnumerable<OptionInfo> _optionInfos = new List<OptionInfo>();
        private List<OptionInfo> _allButtons = new List<OptionInfo>();
        public const string CLOSE_BUTTON = "MessageBoxViewModel.Close.Button";
        /// <summary>
        /// One shared instance is added for every close-button name, so all boxes reuse the same
        /// object and its fixed Id.
        /// </summary>
        public static readonly OptionInfo CLOSE_BUTTON_OPTION_INFO = new OptionInfo
        {
            Id = CLOSE_BUTTON,
            KeyGesture = new KeyGesture(Key.Escape)
        };
        private MessageBoxViewModel()
        {
            // A value of -1 means no option has been chosen yet.
            this.SelectedOptionIndex = -1;
            this.SelectOptionCommand = new ActionCommand<string>(this.SelectOptionHandler);
        }

        public static MessageBoxViewModel CreateMessage(string caption, string[] message, params string[] buttons)
        {
            List<OptionInfo> optionInfos = new List<OptionInfo>();
            foreach (var btn in buttons)
            {
                if (btn == CLOSE_BUTTON)
                    optionInfos.Add(CLOSE_BUTTON_OPTION_INFO);
                else
                    optionInfos.Add(new OptionInfo()
                    {
                        OptionName = btn
                    });
            }
            return CreateMessage(caption, message, optionInfos.ToArray());
        }
        public static MessageBoxViewModel CreateMessage(string caption, string[] message, params OptionInfo[] buttons)
        {
            var vm = new MessageBoxViewModel()
            {
                _allButtons = buttons == null ? new List<OptionInfo>() : new List<OptionInfo>(buttons)
                , Caption = caption,
                Messages = message
            };
            // The close option is left out of OptionInfos but stays in _allButtons, so selecting
            // it by its Id still resolves in SelectOptionHandler.
            vm.OptionInfos = vm._allButtons.Where(item => item.Id != CLOSE_BUTTON).ToList();
            return vm;
        }
        public string Caption
        {
            get
            {
                return _caption;
            }
            private set
            {
                if (value == null)
                    value = string.Empty;
                _caption = value;
                this.RaiseNotifyPropertyChanged("Caption");
            }
        }
        public IEnumerable<string> Messages
        {
            get
            {
                return this._messages;
            }
            private set
            {
                if (value == null)
                    value = new List<string>();
                _messages = value;
                this.RaiseNotifyPropertyChanged("Messages");
            }
        }
        public IEnumerable<OptionInfo> OptionInfos
        {
            get
            {
                return this._optionInfos;
            }
            private set
            {
                if (value == null)
                    value = new List<OptionInfo>();
                this._optionInfos = value;
                this.RaiseNotifyPropertyChanged("OptionInfos");
            }
        }
        public ICommand SelectOptionCommand { get; private set; }
        public int SelectedOptionIndex { get; private set; }
        private void SelectOptionHandler(string id)
        {
            // Ids are matched by string equality, so with duplicate Ids the first match wins.
            var selectedItem = _allButtons.FirstOrDefault(item => item.Id == id);
            if (selectedItem == null)
            {
                SelectedOptionIndex = -1;
                return;
            }
            // The index counts the hidden close option too: with buttons "Yes", close and "No",
            // choosing "No" gives 2, although OptionInfos holds only two items.
            SelectedOptionIndex = _allButtons?.IndexOf(selectedItem)??-1;
        }
    }
}
