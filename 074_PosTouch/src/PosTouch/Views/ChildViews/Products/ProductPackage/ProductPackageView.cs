/*
 * Drives the package screen, where the operator switches between unpacking and assembling a large
 * item and enters its full barcode. The constructor builds the designer layout, replaces its texts
 * and fonts with localized ones, and loads icons that show unpacking as the chosen mode.
 * ViewBinding ties both side buttons to the view model's mode command and redraws icons, styles
 * and the inline mode word whenever the mode property changes.
 */
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using FenreLor.Controls;
using PosTouch.ViewModels.Products.ProductPackageViewModel;
using PeltaLin;
using System.Drawing;
using System.Windows.Forms;

namespace PosTouch.Views.ChildViews.Products.ProductPackage
{
    public partial class ProductPackageView : MetroUserControl, IWinFormLayout
    {
        public ProductPackageView()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because it overwrites the texts and fonts the
            // designer just set; even the font family name goes through Localize.
            UpdateLocalize();

            btnClose.Icon = ResourceManager.GetImageWithDefaultResources("Images.Product.popup_close_f24.png");
            txtSearch.Icon = ResourceManager.GetImageWithDefaultResources("Images.Product.search_input_f24.png");

            // These icons match the Package branch in ViewBinding and the designer's Selected
            // style on btnUnpacking, so the screen opens in unpacking mode before any view model
            // is bound.
            btnAssemble.Icon = ResourceManager.GetImageWithDefaultResources("Images.Product.UnCheckAssemble.png");
            btnUnpacking.Icon = ResourceManager.GetImageWithDefaultResources("Images.Product.CheckUnpacking.png");
        }

        private void UpdateLocalize()
        {
            labUnpackingOrAssemble.Font = new Font("微软雅黑".Localize(), 16F, FontStyle.Regular, GraphicsUnit.Pixel);
            labUnpackingOrAssemble.Text = "拆包".Localize();

            metroLabel1.Font = new Font("微软雅黑".Localize(), 16F, FontStyle.Regular, GraphicsUnit.Pixel);
            // The run of spaces leaves a gap for labUnpackingOrAssemble, which sits on the same
            // row at x=159 while this label starts at x=32, so the current mode word appears
            // inside the sentence.
            metroLabel1.Text = "请扫描或输入需要      的大件商品（完整条码）".Localize();

            btnSearch.Font = new Font("微软雅黑".Localize(), 16F, FontStyle.Regular, GraphicsUnit.Pixel);
            btnSearch.Text = "搜索".Localize();

            txtSearch.Font = new Font("微软雅黑".Localize(), 16F, FontStyle.Regular, GraphicsUnit.Pixel);
            txtSearch.PromptText = "输入大件商品完整条码".Localize();

            btnAssemble.Font = new Font("微软雅黑".Localize(), 20F, FontStyle.Regular, GraphicsUnit.Pixel);
            btnAssemble.Text = "组装".Localize();

            btnUnpacking.Font = new Font("微软雅黑".Localize(), 20F, FontStyle.Regular, GraphicsUnit.Pixel);
            btnUnpacking.Text = "拆包".Localize();

            labTitle.Font = new Font("微软雅黑".Localize(), 16F, FontStyle.Regular, GraphicsUnit.Pixel);
            labTitle.Text = "组装拆包".Localize();
        }

        public IViewLocator ViewLocator { get; set; }

        /// <summary>
        /// 当前页面
        /// </summary>
        public IWinFormPage CurrentPage { get; set; }
        public void RegisterAreas()
        {

        }

        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {

        }

        public void ViewBinding(object viewModel)
        {
            // Null, or any view model that is not a ProductPackageViewModel, is ignored and leaves
            // the constructor's unpacking look in place.
            if (viewModel == null) return;
            if (viewModel is ProductPackageViewModel)
            {
                ProductPackageViewModel model = viewModel as ProductPackageViewModel;
                // The predicate holds only for PackageAssembleType.Package: the first block draws
                // unpacking as selected, the second draws assembling as selected, so any other
                // value gets the assemble look.
                this.DataTrigger(model, model.GetPropertyName(o => o.ProductPackageAssembleType), m => m.ProductPackageAssembleType == PackageAssembleType.Package, () =>
                {
                    btnAssemble.Icon = ResourceManager.GetImageWithDefaultResources("Images.Product.UnCheckAssemble.png");
                    btnUnpacking.Icon = ResourceManager.GetImageWithDefaultResources("Images.Product.CheckUnpacking.png");
                    btnAssemble.Style = "ProductPackageView";
                    btnUnpacking.Style = "ProductPackageView.Selected";
                    labUnpackingOrAssemble.Text = "拆包".Localize();
                }, () =>
                {
                    btnAssemble.Icon = ResourceManager.GetImageWithDefaultResources("Images.Product.CheckAssemble.png");
                    btnUnpacking.Icon = ResourceManager.GetImageWithDefaultResources("Images.Product.UnCheckUnpacking.png");
                    btnAssemble.Style = "ProductPackageView.Selected";
                    btnUnpacking.Style = "ProductPackageView";
                    labUnpackingOrAssemble.Text = "组装".Localize();
                }, true);
                // Both buttons send their own mode value through the same command; the click
                // handlers do not restyle anything themselves, the look changes only when the mode
                // property reaches the trigger above.
                this.CreateEventBinding(btnAssemble, ControlEventSource.Click, model.ProductPackageAssembleTypeCommand, PackageAssembleType.Assemble);
                this.CreateEventBinding(btnUnpacking, ControlEventSource.Click, model.ProductPackageAssembleTypeCommand, PackageAssembleType.Package);
            }
        }
    }
}
