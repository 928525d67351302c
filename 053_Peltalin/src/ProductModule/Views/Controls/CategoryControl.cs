/*
 * A radio button for category entries that never takes keyboard focus. All instances share one
 * group name, so checking one unchecks the others under the same root. HasChildren is a bool flag
 * that defaults to false.
 */
namespace PeltaLin.ProductModule.Views.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    public class CategoryControl : RadioButton
    {
        public CategoryControl()
        {
            this.Focusable = false;

            this.GroupName = "CategoryControl";
        }

        public static readonly DependencyProperty HasChildrenProperty
           = DependencyProperty.Register("HasChildren", typeof(bool), typeof(CategoryControl), new PropertyMetadata(false));

        public bool HasChildren
        {
            get { return (bool)GetValue(HasChildrenProperty); }
            set { SetValue(HasChildrenProperty, value); }
        }
    }
}
