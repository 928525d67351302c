/*
 * Builds one 560 by 50 goods-received row with three display labels and a quantity box, all bound
 * to an EditDomainItemViewModel. Pressing Enter in the box runs the view model's ConfirmAction.
 * The quantity binding writes back only on validation, which is why the handler moves focus off
 * the box before confirming. The view model is kept in a field because the Enter handler, wired in
 * the constructor, runs long after binding.
 */
using System.Windows.Forms;
using FenreLor.Controls;
using PeltaLin;
using PosTouch.ViewModels.ProductOffice.EditDomain;

namespace PosTouch.Views.ChildViews.ProductOffice.RestaurantVersion.AddInventory
{
    /// <summary>
    /// A product row of the goods-received editor of several products (MSEditDomainContentView): name, unit, price and the quantity typed; Enter confirms the editor. Held in no part: the plainest row.
    /// </summary>
    public class MSEditDomainItemView : MetroUserControl, IWinFormView
    {
        private readonly MetroLabel lblName = new MetroLabel { Location = new System.Drawing.Point(10, 10), Size = new System.Drawing.Size(200, 30) };
        private readonly MetroLabel lblUnit = new MetroLabel { Location = new System.Drawing.Point(215, 10), Size = new System.Drawing.Size(80, 30) };
        private readonly MetroLabel lblInfo = new MetroLabel { Location = new System.Drawing.Point(300, 10), Size = new System.Drawing.Size(100, 30) };
        private readonly MetroTextBox txtQuantity = new MetroTextBox { Location = new System.Drawing.Point(405, 10), Size = new System.Drawing.Size(100, 30) };
        /// <summary>
        /// This is null until ViewBinding runs, or when a different type is bound. The handler's
        /// null checks then skip the confirm step.
        /// </summary>
        private EditDomainItemViewModel tempViewModel;

        public MSEditDomainItemView()
        {
            Size = new System.Drawing.Size(560, 50);
            Controls.Add(lblName);
            Controls.Add(lblUnit);
            Controls.Add(lblInfo);
            Controls.Add(txtQuantity);
            // The handler is attached once, at construction, so binding the view again does not
            // add a second handler.
            txtQuantity.KeyUp += TxtQuantity_KeyUp;
        }

        public IViewLocator ViewLocator { get; set; }

        public IWinFormPage CurrentPage { get; set; }

        public void ViewBinding(object viewModel)
        {
            tempViewModel = viewModel as EditDomainItemViewModel;
            if (tempViewModel == null)
            {
                return;
            }
            this.CreateBinding(lblName, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.Name));
            this.CreateBinding(lblUnit, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.Unit));
            this.CreateBinding(lblInfo, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.PriceInfo));
            // With OnValidation, the typed text reaches Quantity only when the box is validated,
            // normally as focus leaves it.
            this.CreateBinding(txtQuantity, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.Quantity), false, DataSourceUpdateMode.OnValidation, "", "");
        }

        private void TxtQuantity_KeyUp(object sender, KeyEventArgs e)
        {
            // Only Enter is acted on; every other key is left to the box.
            if (e.KeyCode == Keys.Return)
            {
                // moving the focus off the box validates it, so the typed quantity is taken first
                lblName.Focus();
                // ConfirmAction may be unset, and then Enter only commits the typed quantity.
                tempViewModel?.ConfirmAction?.Invoke();
                e.Handled = true;
            }
        }
    }
}
