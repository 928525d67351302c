/*
 * A grid panel for categories that always plans for two rows when it computes page size. When
 * every child fits in the first row, it shrinks its returned arrange size to one row and shows
 * that state through OneRow.
 */
using System.Windows;

namespace PeltaLin.ProductModule.Views.Controls
{
    public class CategoryPanel : GridPanel
    {
        public static readonly DependencyProperty OneRowProperty
            = DependencyProperty.Register("OneRow", typeof(bool), typeof(CategoryPanel), new PropertyMetadata(false));
        public bool OneRow
        {
            get { return (bool)GetValue(OneRowProperty); }
            set { SetValue(OneRowProperty, value); }
        }

        protected override void UpdateComputedValues(Size constraint)
        {
            base.UpdateComputedValues(constraint);
            // Replaces the base row count, so the page size becomes columns × 2 minus FirstColumn
            // and LastColumn; for example, 5 columns gives 10.
            this._rows = 2;
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            Size size = base.ArrangeOverride(arrangeSize);
            // Children.Count includes collapsed children. The single-row height is padding top
            // plus bottom plus one cell (Top + ItemHeight); for example, 10 + 10 + 8 + 60 = 88.
            if (this.Children.Count <= this._columns)
            {
                double width = size.Width;
                double height = this.ItemSize.PanelPadding.Top + this.ItemSize.PanelPadding.Bottom + this.ItemSize.Top + this.ItemSize.ItemHeight;
                this.OneRow = true;
                return new Size(width, height);
            }
            this.OneRow = false;
            return size;
        }
    }
}
