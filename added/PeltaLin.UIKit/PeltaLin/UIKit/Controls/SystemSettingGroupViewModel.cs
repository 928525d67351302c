using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// A settings group laid out from items added with AddSettingItem. Load reads every item's
    /// value and then runs the group load callback on each item (e.g. to decide visibility); Save
    /// saves the items in order and stops at the first that fails.
    /// </summary>
    public class SystemSettingGroupViewModel : SettingGroupViewModel
    {
        private Action<SystemSettingItemViewModel> _groupLoadCallback;
        private object _headerContent;

        public SystemSettingGroupViewModel()
        {
        }

        public SystemSettingGroupViewModel(string caption, bool displayCaption)
        {
            Caption = caption;
            DisplayCaption = displayCaption;
        }

        private double _groupMinHeight = double.NaN;

        /// <summary>
        /// The least height of the group's box (NaN: none set); 0 lets it shrink when lines hide.
        /// </summary>
        public double GroupMinHeight
        {
            get { return _groupMinHeight; }
            set { RaiseNotifyPropertyChanged(ref _groupMinHeight, value, nameof(GroupMinHeight)); }
        }

        public ObservableCollection<SystemSettingItemViewModel> Items { get; } = new ObservableCollection<SystemSettingItemViewModel>();

        /// <summary>
        /// Extra content shown beside the group header.
        /// </summary>
        public object HeaderContent
        {
            get { return _headerContent; }
            private set { RaiseNotifyPropertyChanged(ref _headerContent, value, nameof(HeaderContent)); }
        }

        /// <summary>
        /// Adds a setting line with the caption shown and the name code refers to it by.
        /// </summary>
        public SystemSettingItemViewModel AddSettingItem(string caption, string itemName)
        {
            var item = new SystemSettingItemViewModel(caption, itemName) { Group = this };
            Items.Add(item);
            return item;
        }

        /// <summary>
        /// Adds a setting line whose name is its caption.
        /// </summary>
        public SystemSettingItemViewModel AddSettingItem(string caption)
        {
            return AddSettingItem(caption, caption);
        }

        /// <summary>
        /// Adds a line that leads to a page of its own (fill it with LoadGroups, put its button on
        /// with NavigationButton).
        /// </summary>
        public SystemSettingNavigationItemViewModel AddNavigationItem(string caption, string pageName)
        {
            var item = new SystemSettingNavigationItemViewModel(caption, pageName) { Group = this };
            Items.Add(item);
            return item;
        }

        public void SetGroupLoadCallback(Action<SystemSettingItemViewModel> callback)
        {
            _groupLoadCallback = callback;
        }

        public void HeaderExtendContent(object content)
        {
            HeaderContent = content;
        }

        /// <summary>
        /// Reads the values of all items, then runs the group load callback on each.
        /// </summary>
        public void Load()
        {
            foreach (var item in Items.ToList())
            {
                item.Load();
            }
            if (_groupLoadCallback != null)
            {
                foreach (var item in Items.ToList())
                {
                    _groupLoadCallback(item);
                }
            }
        }

        public override bool IsValueChanged => Items.Any(o => o.IsValueChanged);

        public override bool Save(out string msg)
        {
            msg = string.Empty;
            foreach (var item in Items)
            {
                if (!item.Save(out msg))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
