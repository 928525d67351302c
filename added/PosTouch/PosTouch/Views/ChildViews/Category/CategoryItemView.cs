/*
 * A check box for one category: it shows the category's name, follows the view model's IsSelected
 * and runs its SelectCommand when clicked.
 */
using System.Drawing;
using FenreLor.Controls;
using PeltaLin;
using PeltaLin.Infrastructure.Extensions;
using PosTouch.ViewModels;

namespace PosTouch.Views.ChildViews.Category
{
    /// <summary>
    /// One category of the product range chooser (CategoryView): a check box with the category's name.
    /// </summary>
    public class CategoryItemView : MetroCheckBox, IWinFormView
    {
        public CategoryItemView()
        {
            // Fixed size of each box in the chooser.
            Size = new Size(150, 36);
        }

        public IViewLocator ViewLocator { get; set; }

        public IWinFormPage CurrentPage { get; set; }

        public void ViewBinding(object viewModel)
        {
            var vm = viewModel as CategoryItemViewModel;
            // Any other view model leaves the box unbound.
            if (vm == null) return;
            Text = vm.Name;
            // Ties the box's IsChecked to IsSelected, with the property name taken from the
            // selector.
            this.CreateBinding(this, "IsChecked", vm, vm.GetPropertyName(o => o.IsSelected));
            this.CreateEventBinding(this, ControlEventSource.Click, vm.SelectCommand, null);
        }
    }
}
