/*
 * Windows Forms views for the gift package page: one button per package that selects it, and a
 * layout that holds the package content above a close button. The layout registers no areas for
 * the page to render into, so it binds the content view itself and passes on its own page and
 * locator.
 */
using System.Windows.Forms;
using FenreLor.Controls;
using PosTouch.ViewModels.GiftPackage;

namespace PosTouch.Views.ChildViews.GiftPackage
{
    /// <summary>
    /// One gift package of the sale page (GiftPackageContentView's list): its name and price;
    /// clicking it selects it.
    /// </summary>
    public class GiftPackageItemView : MetroButton, IWinFormView
    {
        public GiftPackageItemView()
        {
            // Fixed button size, enough for the two lines of text.
            Width = 180;
            Height = 80;
        }

        public IWinFormPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            var vm = viewModel as GiftPackageItemViewModel;
            if (vm == null)
            {
                return;
            }
            // Name on the first line and the price with two decimals on the second, so a price of
            // 12.5 shows as 12.50.
            Text = vm.Name + "\n" + vm.Price.ToString("0.00");
            this.CreateEventBinding(this, PeltaLin.ControlEventSource.Click, vm.SelectCommand);
        }
    }

    /// <summary>
    /// The Windows Forms layout of GiftPackagePage: the gift package content with a close button;
    /// it names no area.
    /// </summary>
    public class GiftPackageLayout : MetroUserControl, IWinFormLayout
    {
        private readonly GiftPackageContentView content = new GiftPackageContentView { Dock = DockStyle.Fill };
        private readonly MetroButton btnClose = new MetroButton { Dock = DockStyle.Bottom, Height = 50, Text = PeltaLin.LocalizeExtensions.Localize("返回") };

        public GiftPackageLayout()
        {
            // The fill control is added before the bottom-docked button, so Windows Forms docks
            // the button first and the content takes the remaining space.
            Controls.Add(content);
            Controls.Add(btnClose);
        }

        public IWinFormPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        /// <summary>
        /// Empty because the page has no areas; the content is bound in ViewBinding instead.
        /// </summary>
        public void RegisterAreas()
        {
        }

        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {
        }

        public void ViewBinding(object viewModel)
        {
            var vm = viewModel as GiftPackageViewModel;
            if (vm == null)
            {
                return;
            }
            // The page and the locator are passed on before binding, so the content view can use
            // them.
            content.CurrentPage = CurrentPage;
            content.ViewLocator = ViewLocator;
            content.ViewBinding(vm);
            // The close button runs the view model's CloseCommand.
            this.CreateEventBinding(btnClose, PeltaLin.ControlEventSource.Click, vm.CloseCommand);
        }
    }
}
