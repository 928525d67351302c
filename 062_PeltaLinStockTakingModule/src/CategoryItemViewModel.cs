/*
 * A node in a selectable category tree with nested children. Selecting a node pushes the same
 * state down to every descendant, then reports through RefreshSelectCount using the node's
 * top-level parent uid, so the owner can recompute ChildrenSelectCount.
 */
using PeltaLin.Core;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace PeltaLin.StockTakingModule
{
    public class CategoryItemViewModel : Bindable
    {
        internal CategoryItemViewModel()
        {
            selected = false;
            IsVisibility = true;
        }

        internal Action<long, bool> RefreshSelectCount { get; set; }

        public long Uid { get; set; }
        public string Name { get; set; }
        public long TopParentUid { get; set; }

        private bool selected;
        public bool Selected
        {
            get
            {
                return selected;
            }
            set
            {
                selected = value;
                // The children are updated first, so the count refresh that follows sees the whole
                // subtree in its new state.
                SetSelected(this.Children, value);
                RefreshSelectCount?.Invoke(TopParentUid, true);
                RaiseNotifyPropertyChanged("Selected");
            }
        }

        /// <summary>
        /// Recurses through each child's own Children, setting the field and raising the
        /// notification directly. Descendants therefore never call RefreshSelectCount; only the
        /// node whose Selected setter ran reports the change.
        /// </summary>
        internal void SetSelected(ObservableCollection<CategoryItemViewModel> children, bool isSelected)
        {
            if (children != null)
                foreach (var child in children)
                {
                    child.SetSelected(child.Children, isSelected);
                }

            selected = isSelected;
            RaiseNotifyPropertyChanged("Selected");
        }

        public bool IsVisibility { get; set; }

        internal void SetIsVisibility(bool isVisibility)
        {
            IsVisibility = isVisibility;
            RaiseNotifyPropertyChanged("IsVisibility");
        }

        private int childrenSelectCount;
        public int ChildrenSelectCount
        {
            get => childrenSelectCount;
            set
            {
                childrenSelectCount = value;
                RaiseNotifyPropertyChanged("ChildrenSelectCount");
            }
        }
        public int ChildrenTotalCount { get; set; }
        /// <summary>
        /// A node counts as a parent only with more than one child. A ChildrenTotalCount of 1 gives
        /// false.
        /// </summary>
        public bool IsParentNode => ChildrenTotalCount > 1;
        public ObservableCollection<CategoryItemViewModel> Children { get; set; }
    }
}
