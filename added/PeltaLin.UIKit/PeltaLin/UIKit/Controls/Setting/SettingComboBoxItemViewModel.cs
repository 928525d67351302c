/*
 * Keeps the selected drop-down entry and the inherited Value in step: choosing an entry copies its
 * value into Value, and a new Value selects the first entry whose value equals it. Load refills
 * the entries from the callback before reading the value.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PeltaLin.UIKit.Controls.Setting
{
    /// <summary>
    /// Drop-down of ComboBoxItem entries (read again on every Load); Value is the value of the
    /// selected entry.
    /// </summary>
    public class SettingComboBoxItemViewModel<T> : SettingItemViewModel<T>
    {
        public class ComboBoxItem
        {
            public string DisplayText { get; set; }

            public T Value { get; set; }
        }

        private readonly Func<IEnumerable<ComboBoxItem>> _getItemsCallBack;
        private ComboBoxItem _selectedItem;

        public SettingComboBoxItemViewModel(Func<IEnumerable<ComboBoxItem>> getItemsCallBack)
        {
            Type = "ComboBox";
            _getItemsCallBack = getItemsCallBack;
        }

        public ObservableCollection<ComboBoxItem> Items { get; } = new ObservableCollection<ComboBoxItem>();

        public ComboBoxItem SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                // This ends the loop: setting Value below reaches OnValueChanged, which sets
                // SelectedItem again to the same entry and returns here.
                if (_selectedItem == value)
                {
                    return;
                }
                _selectedItem = value;
                RaiseNotifyPropertyChanged(nameof(SelectedItem));
                // Clearing the selection, or a Value that matches no entry, leaves Value as it is.
                if (value != null)
                {
                    Value = value.Value;
                }
            }
        }

        protected override void OnValueChanged(T newValue, T oldValue)
        {
            base.OnValueChanged(newValue, oldValue);
            SelectedItem = Items.FirstOrDefault(o => EqualityComparer<T>.Default.Equals(o.Value, newValue));
        }

        public override void Load()
        {
            Items.Clear();
            foreach (var item in _getItemsCallBack?.Invoke() ?? Enumerable.Empty<ComboBoxItem>())
            {
                Items.Add(item);
            }
            base.Load();
            // Selection runs again even when the loaded value equals the old one, because then the
            // Value setter returns early, OnValueChanged does not run, and SelectedItem could
            // still point at an entry from before the refill.
            SelectedItem = Items.FirstOrDefault(o => EqualityComparer<T>.Default.Equals(o.Value, Value));
        }
    }
}
