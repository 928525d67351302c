/*
 * A WinForms user control with a title row of column labels, a scrollable list of item rows, and a
 * footer that holds a numeric keyboard. The constructor builds the controls and then resets their
 * fonts and label texts through Localize. The layout host calls RegisterAreas to claim the
 * keyboard area. ViewBinding, given an EditDomainViewModel, binds the price label, asks the page
 * to render a Numberboard into that area (RenderView places it in pFooter), and builds one row per
 * item in pContent. CurrentPage must be set before either call.
 */
using PeltaLin;
using PosTouch.ViewModels.ProductOffice.EditDomain;
using PosTouch.Views.ChildViews.Keyboards;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Keyboard = PosTouch.Views.ChildViews.Keyboards;

namespace PosTouch.Views.ChildViews.ProductOffice.RestaurantVersion.DiscardInventory
{
    public class EditDomainContentWithKeyboardView : FenreLor.Controls.MetroUserControl, IWinFormLayout
    {
        /// <summary>
        /// Sits at y 40 with height 360, so it fills 40 to 400, between the 40-pixel title row and
        /// the footer.
        /// </summary>
        private FenreLor.Controls.MetroScrollablePanel pContent;
        private FenreLor.Controls.MetroLabel listTitle;
        /// <summary>
        /// Sits at y 400 with height 240, so it ends at 640, the full height of the control; the
        /// keyboard is rendered here.
        /// </summary>
        private FenreLor.Controls.MetroPanel pFooter;
        private FenreLor.Controls.MetroLabel metroLabel6;
        private FenreLor.Controls.MetroLabel metroLabel5;
        private FenreLor.Controls.MetroLabel lblBuyPrice;
        private FenreLor.Controls.MetroLabel metroLabel3;
        private FenreLor.Controls.MetroLabel metroLabel1;

        private System.ComponentModel.IContainer components = null;

        public EditDomainContentWithKeyboardView()
        {
            InitializeComponent();
            // Must run after InitializeComponent, so the localized fonts and texts replace the
            // designer's literal values.
            this.UpdateLocalize();
        }

        private void UpdateLocalize()
        {
            // Each font keeps size 14 in pixel units; only the family name goes through Localize.
            this.listTitle.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel6.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel6.Text = "报损原因".Localize();
            this.metroLabel5.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel5.Text = "报损量".Localize();
            this.lblBuyPrice.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblBuyPrice.Text = "报损单价".Localize();
            this.metroLabel3.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel3.Text = "单位".Localize();
            this.metroLabel1.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel1.Text = "报损库存".Localize();
        }


        #region IWinFormLayout
        public IViewLocator ViewLocator { get; set; }
        public IWinFormPage CurrentPage { get; set; }

        public void RegisterAreas()
        {
            // After this, RenderWinFormView calls for this area come back to RenderView on this
            // control.
            CurrentPage.RegisterArea(this, LayoutAreaName.ProductOfficeEditForRetailDomainKeyBoard);
        }

        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {
            // Any other area name is ignored.
            switch (areaName)
            {
                case LayoutAreaName.ProductOfficeEditForRetailDomainKeyBoard:
                    this.DoRenderView(pFooter, view, viewModel);
                    break;
            }
        }

        public void ViewBinding(object viewModel)
        {
            // A null model, or one that is not an EditDomainViewModel, leaves the control unbound.
            if (viewModel == null)
                return;

            if (viewModel is EditDomainViewModel)
            {
                var vmodel = (EditDomainViewModel)viewModel;
                // This binding replaces the localized text that UpdateLocalize set on lblBuyPrice.
                this.CreateBinding(lblBuyPrice,"Text",vmodel,vmodel.GetPropertyName(o=>o.PriceTitle));
                // Each call creates a new Numberboard. It reaches pFooter only if RegisterAreas
                // ran first.
                CurrentPage.RenderWinFormView(LayoutAreaName.ProductOfficeEditForRetailDomainKeyBoard, new Numberboard(""), vmodel.KeybordViewModel);
                this.CreateItemsBinding<EditDomainItemView, EditDomainViewModel, EditDomainItemViewModel>(pContent.InnerPanel, vmodel, o => o.Items);

            }

        }
        #endregion

        #region Builder-Controls Code

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.pContent = new FenreLor.Controls.MetroScrollablePanel();
            this.listTitle = new FenreLor.Controls.MetroLabel();
            this.pFooter = new FenreLor.Controls.MetroPanel();
            this.metroLabel6 = new FenreLor.Controls.MetroLabel();
            this.metroLabel5 = new FenreLor.Controls.MetroLabel();
            this.lblBuyPrice = new FenreLor.Controls.MetroLabel();
            this.metroLabel3 = new FenreLor.Controls.MetroLabel();
            this.metroLabel1 = new FenreLor.Controls.MetroLabel();
            this.SuspendLayout();
            // 
            // pContent
            // 
            this.pContent.AutoScrollbar = false;
            this.pContent.BackColor = System.Drawing.Color.White;
            this.pContent.Border = new System.Windows.Forms.Padding(0);
            this.pContent.HorizontalScrollbar = false;
            this.pContent.HorizontalScrollbarSize = 10;
            this.pContent.Location = new System.Drawing.Point(0, 40);
            this.pContent.Name = "pContent";
            this.pContent.ScrollbarStyle = "ScrollBar";
            this.pContent.Size = new System.Drawing.Size(684, 360);
            this.pContent.TabIndex = 3;
            this.pContent.UseSelectable = true;
            this.pContent.VerticalScrollbar = false;
            this.pContent.VerticalScrollbarSize = 20;
            // 
            // listTitle
            // 
            this.listTitle.Border = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.listTitle.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.listTitle.Icon = null;
            this.listTitle.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.listTitle.Location = new System.Drawing.Point(0, 0);
            this.listTitle.Name = "listTitle";
            this.listTitle.Size = new System.Drawing.Size(684, 40);
            this.listTitle.Style = "PurchaseStockAddLayout.GridTitle";
            this.listTitle.TabIndex = 16;
            this.listTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pFooter
            // 
            this.pFooter.BackColor = System.Drawing.Color.FromArgb(246, 246, 246);
            this.pFooter.Border = new System.Windows.Forms.Padding(0);
            this.pFooter.Location = new System.Drawing.Point(0, 400);
            this.pFooter.Name = "pFooter";
            this.pFooter.Size = new System.Drawing.Size(684, 240);
            this.pFooter.Style = "PurchaseStockAddLayout.Bottom";
            this.pFooter.TabIndex = 28;
            this.pFooter.UseSelectable = true;
            // 
            // metroLabel6
            // 
            this.metroLabel6.AutoSize = true;
            this.metroLabel6.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel6.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel6.Icon = null;
            this.metroLabel6.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel6.Location = new System.Drawing.Point(478, 11);
            this.metroLabel6.Name = "metroLabel6";
            this.metroLabel6.Size = new System.Drawing.Size(56, 20);
            this.metroLabel6.Style = "PurchaseStockAddLayout.GridTitle";
            this.metroLabel6.TabIndex = 33;
            this.metroLabel6.Text = "报损原因";
            // 
            // metroLabel5
            // 
            this.metroLabel5.AutoSize = true;
            this.metroLabel5.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel5.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel5.Icon = null;
            this.metroLabel5.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel5.Location = new System.Drawing.Point(411, 11);
            this.metroLabel5.Name = "metroLabel5";
            this.metroLabel5.Size = new System.Drawing.Size(42, 20);
            this.metroLabel5.Style = "PurchaseStockAddLayout.GridTitle";
            this.metroLabel5.TabIndex = 32;
            this.metroLabel5.Text = "报损量";
            // 
            // lblBuyPrice
            // 
            this.lblBuyPrice.AutoSize = true;
            this.lblBuyPrice.Border = new System.Windows.Forms.Padding(0);
            this.lblBuyPrice.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblBuyPrice.Icon = null;
            this.lblBuyPrice.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblBuyPrice.Location = new System.Drawing.Point(281, 11);
            this.lblBuyPrice.Name = "lblBuyPrice";
            this.lblBuyPrice.Size = new System.Drawing.Size(56, 20);

            this.lblBuyPrice.Style = "PurchaseStockAddLayout.GridTitle";
            this.lblBuyPrice.TabIndex = 31;
            this.lblBuyPrice.Text = "报损单价";
            // 
            // metroLabel3
            // 
            this.metroLabel3.AutoSize = true;
            this.metroLabel3.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel3.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel3.Icon = null;
            this.metroLabel3.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel3.Location = new System.Drawing.Point(10, 11);
            this.metroLabel3.Name = "metroLabel3";
            this.metroLabel3.Size = new System.Drawing.Size(28, 20);
            this.metroLabel3.Style = "PurchaseStockAddLayout.GridTitle";
            this.metroLabel3.TabIndex = 30;
            this.metroLabel3.Text = "单位";
            // 
            // metroLabel1
            // 
            this.metroLabel1.AutoSize = true;
            this.metroLabel1.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel1.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel1.Icon = null;
            this.metroLabel1.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel1.Location = new System.Drawing.Point(157, 11);
            this.metroLabel1.Name = "metroLabel1";
            this.metroLabel1.Size = new System.Drawing.Size(56, 20);
            this.metroLabel1.Style = "PurchaseStockAddLayout.GridTitle";
            this.metroLabel1.TabIndex = 34;
            this.metroLabel1.Text = "报损库存";
            // 
            // EditDomainContentWithKeyboardView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.metroLabel1);
            this.Controls.Add(this.metroLabel6);
            this.Controls.Add(this.metroLabel5);
            this.Controls.Add(this.lblBuyPrice);
            this.Controls.Add(this.metroLabel3);
            this.Controls.Add(this.pFooter);
            this.Controls.Add(this.listTitle);
            this.Controls.Add(this.pContent);
            this.HeaderHeight = 0;
            this.HeaderStyle = "PrimaryHue";
            this.Name = "EditDomainContentWithKeyboardView";
            this.Size = new System.Drawing.Size(684, 640);
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        #endregion
        #endregion IWinFormView Members
    }
}
