/*
 * A header row of column captions sits over a scrollable panel that holds a list of
 * discard-inventory summary rows. The constructor builds the controls with InitializeComponent and
 * then calls UpdateLocalize, which replaces each caption's font and text with localized values.
 * ViewBinding then fills the panel's inner area from the view model's Items.
 */
using PeltaLin;

using FenreLor.Controls;

using PosTouch.ViewModels.ProductOffice.EditDomain;

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace PosTouch.Views.ChildViews.ProductOffice.RestaurantVersion.DiscardInventory
{
    public class DiscardInventorySummaryContentView : MetroUserControl, IWinFormView
    {
        public DiscardInventorySummaryContentView()
        {
            InitializeComponent();
            // This must follow InitializeComponent, because it writes to the label fields that are
            // created there and overwrites their designer fonts and text.
            UpdateLocalize();
        }

        private void UpdateLocalize()
        {
            listTitle.Font = new Font("微软雅黑".Localize(), 14f, FontStyle.Regular, GraphicsUnit.Pixel);
            metroLabel6.Font= new Font("微软雅黑".Localize(), 14f, FontStyle.Regular, GraphicsUnit.Pixel);
            metroLabel6.Text = "小计".Localize();
            lblQuantity.Font = new Font("微软雅黑".Localize(), 14f, FontStyle.Regular, GraphicsUnit.Pixel);
            lblQuantity.Text = "报损数量".Localize();
            metroLabel3.Font= new Font("微软雅黑".Localize(), 14f, FontStyle.Regular, GraphicsUnit.Pixel);
            metroLabel3.Text = "分类".Localize();
            metroLabel2.Font = new Font("微软雅黑".Localize(), 14f, FontStyle.Regular, GraphicsUnit.Pixel);
            metroLabel2.Text = "规格/单位".Localize();
            metroLabel1.Font = new Font("微软雅黑".Localize(), 14f, FontStyle.Regular, GraphicsUnit.Pixel);
            metroLabel1.Text = "商品名".Localize();
            metroLabel7.Font = new Font("微软雅黑".Localize(), 14f, FontStyle.Regular, GraphicsUnit.Pixel);
            metroLabel7.Text = "报损原因".Localize();
            metroLabel4.Font = new Font("微软雅黑".Localize(), 14f, FontStyle.Regular, GraphicsUnit.Pixel);
            metroLabel4.Text = "报损单价".Localize();
        }

        #region ViewBase 实现
        public IViewLocator ViewLocator { get; set; }
        public IWinFormPage CurrentPage { get; set; }
        public void ViewBinding(object viewModel)
        {
            // Any other view model type is ignored, and the list panel stays empty.
            if (viewModel is DiscardInventorySummaryViewModel)
            {
                var viewModelInstance = (DiscardInventorySummaryViewModel)viewModel;
                // The rows go into pContent.InnerPanel, with DiscardInventorySummaryItemView as
                // the view type for each entry in Items.
                this.CreateItemsBinding<DiscardInventorySummaryItemView, DiscardInventorySummaryViewModel, DiscardInventorySummaryItemViewModel>
                    (this.pContent.InnerPanel, viewModelInstance, o => o.Items);

            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // components may still be null, since InitializeComponent never assigns it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码
        /// <summary>
        /// The captions sit at y=11 on the 40-pixel listTitle strip, and pContent starts at y=40
        /// below it. The captions are added before listTitle, so they draw above that strip.
        /// </summary>
        private void InitializeComponent()
        {
            this.pContent = new MetroScrollablePanel();
            this.listTitle = new MetroLabel();
            this.metroLabel6 = new MetroLabel();
            this.lblQuantity = new MetroLabel();
            this.metroLabel3 = new MetroLabel();
            this.metroLabel2 = new MetroLabel();
            this.metroLabel1 = new MetroLabel();
            this.metroLabel7 = new MetroLabel();
            this.metroLabel4 = new MetroLabel();
            this.SuspendLayout();
            // 
            // pContent
            // 
            this.pContent.Anchor = AnchorStyles.Top | AnchorStyles.Bottom;
            this.pContent.AutoScroll = true;
            this.pContent.AutoScrollbar = true;
            this.pContent.BackColor = Color.White;
            this.pContent.Border = new Padding(1, 0, 1, 0);
            this.pContent.HorizontalScrollbar = false;
            this.pContent.HorizontalScrollbarSize = 10;
            this.pContent.Location = new Point(0, 40);
            this.pContent.Name = "pContent";
            this.pContent.ScrollbarStyle = "ScrollBar";
            this.pContent.Size = new Size(1024, 608);
            this.pContent.TabIndex = 3;
            this.pContent.UseSelectable = true;
            this.pContent.VerticalScrollbar = true;
            this.pContent.VerticalScrollbarSize = 20;
            // 
            // listTitle
            // 
            this.listTitle.Border = new Padding(0, 1, 0, 1);
            this.listTitle.Font = new Font("微软雅黑", 14f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.listTitle.Icon = null;
            this.listTitle.IconRectangle = new Rectangle(0, 0, 0, 0);
            this.listTitle.Location = new Point(0, 0);
            this.listTitle.Name = "listTitle";
            this.listTitle.Size = new Size(1024, 40);
            this.listTitle.Style = "PurchaseStockAddLayout.GridTitle";
            this.listTitle.TabIndex = 16;
            this.listTitle.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // metroLabel6
            // 
            this.metroLabel6.AutoSize = true;
            this.metroLabel6.Border = new Padding(0);
            this.metroLabel6.Font = new Font("微软雅黑", 14f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.metroLabel6.Icon = null;
            this.metroLabel6.IconRectangle = new Rectangle(0, 0, 0, 0);
            this.metroLabel6.Location = new Point(798, 11);
            this.metroLabel6.Name = "metroLabel6";
            this.metroLabel6.Size = new Size(28, 20);
            this.metroLabel6.Style = "PurchaseStockAddLayout.GridTitle";
            this.metroLabel6.TabIndex = 27;
            this.metroLabel6.Text = "小计";
            // 
            // lblQuantity
            // 
            this.lblQuantity.AutoSize = true;
            this.lblQuantity.Border = new Padding(0);
            this.lblQuantity.Font = new Font("微软雅黑", 14f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.lblQuantity.Icon = null;
            this.lblQuantity.IconRectangle = new Rectangle(0, 0, 0, 0);
            this.lblQuantity.Location = new Point(622, 11);
            this.lblQuantity.Name = "lblQuantity";
            this.lblQuantity.Size = new Size(56, 20);
            this.lblQuantity.Style = "PurchaseStockAddLayout.GridTitle";
            this.lblQuantity.TabIndex = 26;
            this.lblQuantity.Text = "报损数量";
            // 
            // metroLabel3
            // 
            this.metroLabel3.AutoSize = true;
            this.metroLabel3.Border = new Padding(0);
            this.metroLabel3.Font = new Font("微软雅黑", 14f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.metroLabel3.Icon = null;
            this.metroLabel3.IconRectangle = new Rectangle(0, 0, 0, 0);
            this.metroLabel3.Location = new Point(257, 11);
            this.metroLabel3.Name = "metroLabel3";
            this.metroLabel3.Size = new Size(28, 20);
            this.metroLabel3.Style = "PurchaseStockAddLayout.GridTitle";
            this.metroLabel3.TabIndex = 24;
            this.metroLabel3.Text = "分类";
            // 
            // metroLabel2
            // 
            this.metroLabel2.AutoSize = true;
            this.metroLabel2.Border = new Padding(0);
            this.metroLabel2.Font = new Font("微软雅黑", 14f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.metroLabel2.Icon = null;
            this.metroLabel2.IconRectangle = new Rectangle(0, 0, 0, 0);
            this.metroLabel2.Location = new Point(174, 11);
            this.metroLabel2.Name = "metroLabel2";
            this.metroLabel2.Size = new Size(62, 20);
            this.metroLabel2.Style = "PurchaseStockAddLayout.GridTitle";
            this.metroLabel2.TabIndex = 23;
            this.metroLabel2.Text = "规格/单位";
            // 
            // metroLabel1
            // 
            this.metroLabel1.AutoSize = true;
            this.metroLabel1.Border = new Padding(0);
            this.metroLabel1.Font = new Font("微软雅黑", 14f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.metroLabel1.Icon = null;
            this.metroLabel1.IconRectangle = new Rectangle(0, 0, 0, 0);
            this.metroLabel1.Location = new Point(10, 11);
            this.metroLabel1.Name = "metroLabel1";
            this.metroLabel1.Size = new Size(42, 20);
            this.metroLabel1.Style = "PurchaseStockAddLayout.GridTitle";
            this.metroLabel1.TabIndex = 22;
            this.metroLabel1.Text = "商品名";
            // 
            // metroLabel7
            // 
            this.metroLabel7.AutoSize = true;
            this.metroLabel7.Border = new Padding(0);
            this.metroLabel7.Font = new Font("微软雅黑", 14f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.metroLabel7.Icon = null;
            this.metroLabel7.IconRectangle = new Rectangle(0, 0, 0, 0);
            this.metroLabel7.Location = new Point(857, 11);
            this.metroLabel7.Name = "metroLabel7";
            this.metroLabel7.Size = new Size(56, 20);
            this.metroLabel7.Style = "PurchaseStockAddLayout.GridTitle";
            this.metroLabel7.TabIndex = 28;
            this.metroLabel7.Text = "报损原因";
            // 
            // metroLabel4
            // 
            this.metroLabel4.AutoSize = true;
            this.metroLabel4.Border = new Padding(0);
            this.metroLabel4.Font = new Font("微软雅黑", 14f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.metroLabel4.Icon = null;
            this.metroLabel4.IconRectangle = new Rectangle(0, 0, 0, 0);
            this.metroLabel4.Location = new Point(474, 11);
            this.metroLabel4.Name = "metroLabel4";
            this.metroLabel4.Size = new Size(56, 20);
            this.metroLabel4.Style = "PurchaseStockAddLayout.GridTitle";
            this.metroLabel4.TabIndex = 29;
            this.metroLabel4.Text = "报损单价";
            // 
            // DiscardInventorySummaryContentView
            // 
            this.AutoScaleDimensions = new SizeF(6f, 12f);
            this.AutoScaleMode = AutoScaleMode.None;
            this.AutoSize = true;
            this.Controls.Add(this.metroLabel4);
            this.Controls.Add(this.metroLabel7);
            this.Controls.Add(this.metroLabel6);
            this.Controls.Add(this.lblQuantity);
            this.Controls.Add(this.metroLabel3);
            this.Controls.Add(this.metroLabel2);
            this.Controls.Add(this.metroLabel1);
            this.Controls.Add(this.listTitle);
            this.Controls.Add(this.pContent);
            this.HeaderHeight = 0;
            this.HeaderStyle = "PrimaryHue";
            this.Name = "DiscardInventorySummaryContentView";
            this.Size = new Size(1027, 651);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private MetroScrollablePanel pContent;
        private MetroLabel listTitle;
        private MetroLabel metroLabel6;
        private MetroLabel lblQuantity;
        private MetroLabel metroLabel3;
        private MetroLabel metroLabel2;
        private MetroLabel metroLabel1;
        private MetroLabel metroLabel7;
        private MetroLabel metroLabel4;
        private IContainer components = null;
    }
}
