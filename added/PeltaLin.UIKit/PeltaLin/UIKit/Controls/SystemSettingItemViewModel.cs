using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.UIKit.Controls.Setting;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// One line of a settings group (or a row inside one): a caption and the editors built on it
    /// with Switch, ComboBox, TextBox, Button, ... Its value is the values of those children.
    /// </summary>
    public class SystemSettingItemViewModel : SystemSettingItemChildViewModel
    {
        private bool _isVisibility = true;

        public SystemSettingItemViewModel(string caption, string itemName)
        {
            Type = "Item";
            Caption = caption;
            ItemName = itemName;
        }

        /// <summary>
        /// The name code refers to the item by (the caption may be translated).
        /// </summary>
        public string ItemName { get; }

        public SystemSettingGroupViewModel Group { get; internal set; }

        /// <summary>
        /// The window the settings are shown in (the application's active window), owner of the
        /// dialogs an item's buttons open; zero when no window is active.
        /// </summary>
        public IntPtr OwnerWindowHandle
        {
            get
            {
                var window = System.Windows.Application.Current?.Windows.OfType<System.Windows.Window>().FirstOrDefault(o => o.IsActive);
                return window == null ? IntPtr.Zero : PeltaLin.UIKit.Util.WindowUtility.GetWindowHandle(window) ?? IntPtr.Zero;
            }
        }

        public ObservableCollection<SystemSettingItemChildViewModel> Children { get; } = new ObservableCollection<SystemSettingItemChildViewModel>();

        public bool IsVisibility
        {
            get { return _isVisibility; }
            set { RaiseNotifyPropertyChanged(ref _isVisibility, value, nameof(IsVisibility)); }
        }

        private T AddChild<T>(T child) where T : SystemSettingItemChildViewModel
        {
            child.Parent = this;
            Children.Add(child);
            return child;
        }

        public SettingSwitchItemViewModel Switch(Func<bool> getValueCallBack = null)
        {
            var child = AddChild(new SettingSwitchItemViewModel());
            child.SetGetValueCallBack(getValueCallBack);
            return child;
        }

        public SettingCheckBoxItemViewModel CheckBox(string caption)
        {
            return AddChild(new SettingCheckBoxItemViewModel { Caption = caption });
        }

        public SettingRadioButtonItemViewModel RadioButton(string caption)
        {
            return AddChild(new SettingRadioButtonItemViewModel { Caption = caption });
        }

        public SettingTextBoxItemViewModel TextBox(Func<string> getValueCallBack = null)
        {
            var child = AddChild(new SettingTextBoxItemViewModel());
            child.SetGetValueCallBack(getValueCallBack);
            return child;
        }

        public SettingTextBlockItemViewModel TextBlock(Func<string> getValueCallBack)
        {
            var child = AddChild(new SettingTextBlockItemViewModel());
            child.SetGetValueCallBack(getValueCallBack);
            return child;
        }

        public SettingComboBoxItemViewModel<T> ComboBox<T>(Func<IEnumerable<SettingComboBoxItemViewModel<T>.ComboBoxItem>> getItemsCallBack)
        {
            return AddChild(new SettingComboBoxItemViewModel<T>(getItemsCallBack));
        }

        /// <summary>
        /// A combo box whose value is read through getValueCallBack.
        /// </summary>
        public SettingComboBoxItemViewModel<T> ComboBox<T>(Func<T> getValueCallBack, Func<IEnumerable<SettingComboBoxItemViewModel<T>.ComboBoxItem>> getItemsCallBack)
        {
            var child = ComboBox(getItemsCallBack);
            child.SetGetValueCallBack(getValueCallBack);
            return child;
        }

        public SettingButtonItemViewModel Button(string caption, Action<SystemSettingItemViewModel> click)
        {
            return AddChild(new SettingButtonItemViewModel(caption, click));
        }

        /// <summary>
        /// A row of editors inside this line; fill it with LoadChildren.
        /// </summary>
        public SystemSettingItemViewModel Row()
        {
            var row = new SystemSettingItemViewModel(null, null) { Type = "Row", Group = Group };
            return AddChild(row);
        }

        /// <summary>
        /// Builds the children of this line now through loader.
        /// </summary>
        public SystemSettingItemViewModel LoadChildren(Action<SystemSettingItemViewModel> loader)
        {
            loader?.Invoke(this);
            return this;
        }

        /// <summary>
        /// The line is enabled only while the switch is on.
        /// </summary>
        public SystemSettingItemViewModel EnableBy(SettingItemViewModel<bool> source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }
            IsEnabled = source.Value;
            source.ValueChanged += (newValue, oldValue) => IsEnabled = newValue;
            return this;
        }

        /// <summary>
        /// The line is shown only while the switch (or radio button) is on.
        /// </summary>
        public SystemSettingItemViewModel VisibilityBy(SettingItemViewModel<bool> source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }
            IsVisibility = source.Value;
            source.ValueChanged += (newValue, oldValue) => IsVisibility = newValue;
            return this;
        }

        public override void Load()
        {
            foreach (var child in Children.ToList())
            {
                child.Load();
            }
        }

        public override bool IsValueChanged => Children.Any(o => o.IsValueChanged);

        public override bool Save(out string msg)
        {
            msg = string.Empty;
            foreach (var child in Children)
            {
                if (!child.Save(out msg))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
