using System;
using System.Drawing;
using FenreLor.Controls;
using PeltaLin.ProductModule.ViewModels;

namespace PosTouch.Views.ChildViews.Products.ProductEditor
{
    /// <summary>
    /// One chosen print tag or attribute package of the product editor (the expand views list them):
    /// a button captioned with its name; clicking a print tag takes it off or on, clicking an attribute
    /// package opens its choice again.
    /// </summary>
    public class ProdctEditorSelectItemView : MetroButton, IWinFormView
    {
        private object viewModel;

        public ProdctEditorSelectItemView()
        {
            Size = new Size(120, 36);
            Margin = new System.Windows.Forms.Padding(4);
            Click += OnClick;
        }

        public IViewLocator ViewLocator { get; set; }

        public IWinFormPage CurrentPage { get; set; }

        public void ViewBinding(object viewModel)
        {
            this.viewModel = viewModel;
            var tag = viewModel as ProductEditorTagViewModel;
            var package = viewModel as ProductEditorAttributePackageViewModel;
            Text = tag != null ? tag.Name : package != null ? package.Name : string.Empty;
        }

        private void OnClick(object sender, EventArgs e)
        {
            var tag = viewModel as ProductEditorPringTagViewModel;
            if (tag != null)
            {
                tag.SelectedCommand.Execute(null);
                return;
            }
            (viewModel as ProductEditorAttributePackageViewModel)?.ShowAttributePackageDialog?.Invoke();
        }
    }
}
