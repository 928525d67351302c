/*
 * A bindable category node with a count and a selection state that the UI can observe.
 */
using PeltaLin.Core;
using System.Collections.Generic;

namespace PeltaLin.StockTakingModule
{
    public class CategoryTreeItem : Bindable
    {
        public long Uid { get; set; }
        public string Name { get; set; }
        public int HaveCount { get; set; }

        /// <summary>
        /// Setting HaveCount raises no notification, so callers call this after changing it to
        /// refresh the view.
        /// </summary>
        internal void RaiseNotifyHaveCount()
        {
            this.RaiseNotifyPropertyChanged("HaveCount");
        }
        private bool isSelected { get; set; }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                RaiseNotifyPropertyChanged("IsSelected");
            }
        }

        public List<CategoryTreeItem> Children { get; set; }
    }
}
