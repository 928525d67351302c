using System.Drawing;
using FenreLor.Controls;

namespace PosTouch.Views.ChildViews.Products.ProductEditor.MoreColorSizeView
{
    /// <summary>
    /// One row of the product editor's colour and size editor (ProductColorSizeEditorSelector stacks
    /// them 40 high): a text box showing the item it is bound to.
    /// </summary>
    public class ColorAndSizeEditorTextBoxView : MetroTextBox, IWinFormView
    {
        public ColorAndSizeEditorTextBoxView()
        {
            Size = new Size(300, 36);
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
