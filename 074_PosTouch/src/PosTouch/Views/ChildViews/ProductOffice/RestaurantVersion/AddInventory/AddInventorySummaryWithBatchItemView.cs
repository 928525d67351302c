/*
 * Builds one auto-sized row for a product in the inventory summary: the product name sits on the
 * left, and beside it a panel holds one child view per entry of the view model's Items.
 * ViewBinding accepts only an AddInventorySummaryItemViewModel. It switches the panel to a
 * list-mode layout, then binds the items and the name. Because the row has AutoSize on, it can
 * grow as child rows fill the panel.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using FenreLor.Controls;
using PosTouch.ViewModels.ProductOffice.EditDomain;
using PeltaLin;

namespace PosTouch.Views.ChildViews.ProductOffice.RestaurantVersion.AddInventory
{
    public class AddInventorySummaryWithBatchItemView : FenreLor.Controls.MetroPanel, IWinFormView
    {
        private MetroLabel lblProductName;
        private MetroPanel pDetailContent;

        private IContainer components = null;

        public AddInventorySummaryWithBatchItemView()
        {
            this.InitializeComponent();
            this.UpdateLocalize();
            this.Anchor = ((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
        }

        private void UpdateLocalize()
        {
            this.lblProductName.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.lblProductName.Text = "商品名商品名".Localize();
        }

        public IViewLocator ViewLocator { get; set; }
        public IWinFormPage CurrentPage { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel != null && viewModel is AddInventorySummaryItemViewModel)
            {
                var childModel = viewModel as AddInventorySummaryItemViewModel;
                // The list-mode layout wraps the panel's existing engine and is installed before
                // the items are bound, so the child views the binding adds are arranged by it.
                pDetailContent.SetLayoutEngine(new ControlDefaultLayout() { BaseLayout = this.pDetailContent.BaseLayoutEngine, UseListMode = true });
                // AddInventorySummarySelector picks the view created for each item in Items.
                this.CreateItemsBinding(this.pDetailContent, childModel,
                    o => o.Items,
                    new AddInventorySummarySelector(), true);
                this.CreateBinding(this.lblProductName, "Text", childModel, childModel.GetPropertyName(o => o.ProductName));
            }
        }

        #region 组件设计器生成的代码
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblProductName = new FenreLor.Controls.MetroLabel();
            this.pDetailContent = new FenreLor.Controls.MetroPanel();
            this.SuspendLayout();
            // 
            // lblProductName
            // 
            this.lblProductName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.lblProductName.Border = new System.Windows.Forms.Padding(0, 0, 1, 1);
            this.lblProductName.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblProductName.Icon = null;
            this.lblProductName.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblProductName.Location = new System.Drawing.Point(0, 0);
            this.lblProductName.Margin = new System.Windows.Forms.Padding(0);
            this.lblProductName.Name = "lblProductName";
            this.lblProductName.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.lblProductName.Size = new System.Drawing.Size(165, 50);
            this.lblProductName.Style = "WhiteAccentColor";
            this.lblProductName.TabIndex = 3;
            this.lblProductName.Text = "商品名商品名";
            this.lblProductName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pDetailContent
            // 
            this.pDetailContent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pDetailContent.BackColor = System.Drawing.Color.White;
            this.pDetailContent.Border = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.pDetailContent.Location = new System.Drawing.Point(165, 0);
            this.pDetailContent.Margin = new System.Windows.Forms.Padding(0);
            this.pDetailContent.Name = "pDetailContent";
            this.pDetailContent.Size = new System.Drawing.Size(859, 50);
            this.pDetailContent.TabIndex = 4;
            this.pDetailContent.UseSelectable = true;
            // 
            // AddInventorySummaryWithBatchItemView
            // 
            this.AutoSize = true;
            this.Controls.Add(this.pDetailContent);
            this.Controls.Add(this.lblProductName);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "AddInventorySummaryWithBatchItemView";
            this.Size = new System.Drawing.Size(1024, 50);
            this.Style = "WhiteAccentColor";
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Forwards the interface's Name to Control.Name.
        /// </summary>
        string IWinFormView.Name
        {
            get { return this.Name; }
            set { this.Name = value; }
        }
    }
}
