/*
 * A radio button used as a category tile: it never takes keyboard focus and shares one fixed group
 * name, so checking one tile unchecks the others, and it carries a HasChildren flag.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.ProductModule.Views
{
    
    public class CategoryControl : RadioButton
    {
        public CategoryControl()
        {
            Focusable = false;
            GroupName = "CategoryControl";
        }

        public bool HasChildren
        {
            get { return (bool)GetValue(HasChildrenProperty); }
            set { SetValue(HasChildrenProperty, value); }
        }

        public static readonly DependencyProperty HasChildrenProperty =
            DependencyProperty.Register("HasChildren", typeof(bool),
            typeof(CategoryControl));
    }
}
