/*
 * An items control that exposes PageSize and PageNum as dependency properties and receives its
 * page size from the ItemsPanel hosting its items. The panel registers itself through the internal
 * Panel setter. That setter calls OnPanelChanged with the previous and new panel, so subclasses
 * can react.
 */
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace PeltaLin.ProductModule.Views.Controls
{
    public class PageItemsControl : RecyclerItemsControl, IPageItemsControl
    {
        public static readonly DependencyProperty PageSizeProperty
           = DependencyProperty.Register("PageSize", typeof(int), typeof(PageItemsControl), new PropertyMetadata(0));
        /// <summary>
        /// Starts at 1. Nothing in this class changes it.
        /// </summary>
        public static readonly DependencyProperty PageNumProperty
           = DependencyProperty.Register("PageNum", typeof(int), typeof(PageItemsControl), new PropertyMetadata(1));

        private ItemsPanel panel;
        public ItemsPanel Panel
        {
            get
            {
                return this.panel;
            }
            internal set
            {
                var oldPanel = this.panel;
                this.panel = value;
                this.OnPanelChanged(oldPanel, this.panel);
            }
        }

        protected virtual void OnPanelChanged(ItemsPanel oldPanel, ItemsPanel newPanel)
        {

        }

        /// <summary>
        /// Skips the write when the size is the same. SetCurrentValue changes the value without
        /// replacing a binding or style source on PageSize.
        /// </summary>
        internal void OnPageSizeChanged(int newSize)
        {
            if (newSize != this.PageSize)
            {
                this.SetCurrentValue(PageSizeProperty, newSize);
            }
        }

        public int PageSize
        {
            get { return (int)GetValue(PageSizeProperty); }
            set { SetValue(PageSizeProperty, value); }
        }

        public int PageNum
        {
            get { return (int)GetValue(PageNumProperty); }
            set { SetValue(PageNumProperty, value); }
        }
    }
}
