using System.Drawing;
using System.Windows.Forms;
using PosTouch.ViewModels.Inventory;

namespace PosTouch.Views.ChildViews.Inventory.PurchaseStock
{
    /// <summary>
    /// One colour on the colour/size purchase entry (PurchaseStockAddWithKeyboardView's list): the
    /// colour's name over a row per size (PurchaseStockSzieView, the quantity taken in). Held in no
    /// part: written from its caller.
    /// </summary>
    public class PurchaseStockItemsView : FenreLor.Controls.MetroPanel, IWinFormView
    {
        private readonly Label labColor = new Label { Dock = DockStyle.Top, Height = 32, TextAlign = ContentAlignment.MiddleLeft };
        private readonly FlowLayoutPanel pSizes = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoSize = true };

        public PurchaseStockItemsView()
        {
            Size = new Size(520, 120);
            AutoSize = true;
            Controls.Add(pSizes);
            Controls.Add(labColor);
            Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        }

        public IViewLocator ViewLocator { get; set; }

        public IWinFormPage CurrentPage { get; set; }

        public void ViewBinding(object viewModel)
        {
            var color = viewModel as ProductColor;
            if (color == null)
            {
                return;
            }
            this.CreateBinding(labColor, "Text", color, color.GetPropertyName(o => o.ColorTxt));
            this.CreateItemsBinding<PurchaseStockSzieView, ProductColor, ProductSize>(pSizes, color, o => o.Sizes);
        }
    }
}
