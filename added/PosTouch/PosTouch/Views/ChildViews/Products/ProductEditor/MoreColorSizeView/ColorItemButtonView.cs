using System.Drawing;
using FenreLor.Controls;

namespace PosTouch.Views.ChildViews.Products.ProductEditor.MoreColorSizeView
{
    /// <summary>
    /// One colour of the product editor's colour list (ColorItemTemplateSelector lays them out 150 wide,
    /// 40 high): a button captioned with the colour item it is bound to.
    /// </summary>
    public class ColorItemButtonView : MetroButton, IWinFormView
    {
        public ColorItemButtonView()
        {
            Size = new Size(140, 36);
            Margin = new System.Windows.Forms.Padding(5, 2, 5, 2);
        }

        public IViewLocator ViewLocator { get; set; }

        public IWinFormPage CurrentPage { get; set; }

        public object ViewModel { get; private set; }

        public void ViewBinding(object viewModel)
        {
            ViewModel = viewModel;
            Text = viewModel == null ? string.Empty : viewModel.ToString();
        }
    }
}
