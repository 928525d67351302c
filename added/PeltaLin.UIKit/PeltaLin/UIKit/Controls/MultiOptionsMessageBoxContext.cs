using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using PeltaLin.UIKit.Commands;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Caption, message and options of a multi-option message box. Selecting an option id records
    /// its index in SelectedOptionIndex; an id that matches no option (the close button) gives -2.
    /// </summary>
    public class MultiOptionsMessageBoxContext
    {
        public class OptionInfo
        {
            public string Id { get; set; }
            public string OptionName { get; set; }
            public KeyGesture KeyGesture { get; set; }
        }

        private MultiOptionsMessageBoxContext(string caption, string message, IList<OptionInfo> optionInfos)
        {
            Caption = caption;
            Message = message;
            OptionInfos = optionInfos;
            SelectOptionCommand = new RelayCommand<string>(SelectOption);
        }

        public string Caption { get; private set; }

        public string Message { get; private set; }

        public IList<OptionInfo> OptionInfos { get; private set; }

        public ICommand SelectOptionCommand { get; private set; }

        public int SelectedOptionIndex { get; private set; } = -2;

        public double? MessageBoxWidth { get; set; }

        public double? MessageBoxHeight { get; set; }

        /// <summary>
        /// Options named by text; each name is also the option's id.
        /// </summary>
        public static MultiOptionsMessageBoxContext CreateMessage(string caption, string message, params string[] optionNames)
        {
            var options = (optionNames ?? new string[0])
                .Select(name => new OptionInfo { Id = name, OptionName = name })
                .ToArray();
            return CreateMessage(caption, message, options);
        }

        /// <summary>
        /// Options without an id are given one.
        /// </summary>
        public static MultiOptionsMessageBoxContext CreateMessage(string caption, string message, params OptionInfo[] optionInfos)
        {
            var options = (optionInfos ?? new OptionInfo[0]).ToList();
            foreach (var option in options)
            {
                if (string.IsNullOrEmpty(option.Id))
                {
                    option.Id = Guid.NewGuid().ToString();
                }
            }
            return new MultiOptionsMessageBoxContext(caption, message, options);
        }

        private void SelectOption(string id)
        {
            var index = -2;
            for (int i = 0; i < OptionInfos.Count; i++)
            {
                if (OptionInfos[i].Id == id)
                {
                    index = i;
                    break;
                }
            }
            SelectedOptionIndex = index;
        }
    }
}
