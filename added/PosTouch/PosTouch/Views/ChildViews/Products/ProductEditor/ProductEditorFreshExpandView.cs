/*
 * Builds a 600 by 60 panel with a unit combo box and a member price box, bound to a
 * ProductEditorForFreshViewModel. The combo lists the view model's Units and writes the chosen uid
 * to UnitUid, and the box edits CustomerPrice. A trigger enables the unit choice only while a new
 * product is being added. The pet subclass adds nothing, so it shows and binds exactly the same
 * controls.
 */
using System.Drawing;
using System.Windows.Forms;
using FenreLor.Controls;
using PeltaLin;
using PeltaLin.Infrastructure.Extensions;
using PosTouch.ViewModels.Products.ProductEditor;

namespace PosTouch.Views.ChildViews.Products.ProductEditor
{
    /// <summary>
    /// The fresh edition's part of the product editor (ProductEditorSelector's default): the product's
    /// unit and member price.
    /// </summary>
    public class ProductEditorFreshExpandView : MetroPanel, IWinFormView
    {
        /// <summary>
        /// Protected so subclasses such as ProductEditorPetExpandView reach the same controls.
        /// </summary>
        protected readonly MetroComboBox cobUnit;
        protected readonly MetroTextBox txtCustomerPrice;

        public ProductEditorFreshExpandView()
        {
            // The two captions are built as locals because nothing reads them after they are
            // added.
            var labUnit = new MetroLabel { Text = "单位".Localize(), Location = new Point(20, 15), Size = new Size(80, 30) };
            cobUnit = new MetroComboBox { Location = new Point(100, 12), Size = new Size(200, 30) };
            var labPrice = new MetroLabel { Text = "会员价".Localize(), Location = new Point(320, 15), Size = new Size(80, 30) };
            txtCustomerPrice = new MetroTextBox { Location = new Point(400, 12), Size = new Size(180, 30) };
            Controls.Add(labUnit);
            Controls.Add(cobUnit);
            Controls.Add(labPrice);
            Controls.Add(txtCustomerPrice);
            Size = new Size(600, 60);
        }

        public IViewLocator ViewLocator { get; set; }

        public IWinFormPage CurrentPage { get; set; }

        public void ViewBinding(object viewModel)
        {
            var tempViewModel = viewModel as ProductEditorForFreshViewModel;
            if (tempViewModel == null) return;
            // The list and its value and display members are set before the SelectedValue binding.
            // The binding therefore finds each unit keyed by its uid and shown by its name.
            cobUnit.DataSource = tempViewModel.Units;
            cobUnit.ValueMember = "uid";
            cobUnit.DisplayMember = "name";
            this.CreateBinding(cobUnit, "SelectedValue", tempViewModel, tempViewModel.GetPropertyName(o => o.UnitUid));
            // Formatting is switched on with the currency patterns given. The typed price reaches
            // CustomerPrice only when the box validates, normally as focus leaves it.
            this.CreateBinding(txtCustomerPrice, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.CustomerPrice), true,
                DataSourceUpdateMode.OnValidation, "¥0", "¥0.##");
            // The action re-runs whenever IsAddNewProduct changes. The unit can be chosen only
            // while a new product is being added, so an existing product keeps its unit.
            this.DataTrigger(tempViewModel, tempViewModel.GetPropertyName(o => o.IsAddNewProduct), () =>
            {
                cobUnit.Enabled = tempViewModel.IsAddNewProduct;
            }, true);
        }
    }

    /// <summary>
    /// The pet edition's part of the product editor: the same unit and member price.
    /// </summary>
    public class ProductEditorPetExpandView : ProductEditorFreshExpandView
    {
    }
}
