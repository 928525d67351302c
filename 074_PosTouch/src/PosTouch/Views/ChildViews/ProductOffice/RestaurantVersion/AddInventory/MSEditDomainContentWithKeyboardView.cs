/*
 * A touch-screen user control with a fixed header row of column titles, a scrollable item list and
 * a footer that hosts a numeric keyboard. The hosting page sets CurrentPage and calls
 * RegisterAreas, so the keyboard area name maps to this control. ViewBinding then does three
 * things with an EditDomainViewModel. It renders a Numberboard into that area, and RenderView
 * places it in pFooter. It fills the list with one MSEditDomainItemView per item and binds the
 * buy-price title.
 */
using PeltaLin;
using FenreLor.Controls;
using PosTouch.ViewModels.ProductOffice.EditDomain;
using PosTouch.Views.ChildViews.Keyboards;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PosTouch.Views.ChildViews.ProductOffice.RestaurantVersion.AddInventory
{
    public class MSEditDomainContentWithKeyboardView : MetroUserControl, IWinFormLayout, IWinFormView
    {
        private MetroScrollablePanel pContent;
        private MetroLabel listTitle;
        private MetroLabel metroLabel6;
        private MetroLabel metroLabel5;
        private MetroLabel lblBuyPrice;
        private MetroLabel metroLabel3;
        private MetroLabel metroLabel2;
        private MetroLabel metroLabel1;
        private MetroPanel pFooter;

        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public MSEditDomainContentWithKeyboardView()
        {
            InitializeComponent();

            // This runs after InitializeComponent because it overwrites the designer's fonts and
            // texts, and the label fields are null before then.
            UpdateLocalize();
        }

        /// <summary>
        /// Gives every header label a localized font at 14 pixels. It also gives each label except
        /// listTitle a localized text, because listTitle has no designer text to replace.
        /// </summary>
        void UpdateLocalize()
        {
            this.listTitle.Font = new Font("微软雅黑".Localize(), 14f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.metroLabel6.Font = new Font("微软雅黑".Localize(), 14f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.metroLabel6.Text = "赠送数量".Localize();
            this.metroLabel5.Font = new Font("微软雅黑".Localize(), 14f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.metroLabel5.Text = "进货量".Localize();
            this.lblBuyPrice.Font = new Font("微软雅黑".Localize(), 14f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.lblBuyPrice.Text = "进货价".Localize();
            this.metroLabel3.Font = new Font("微软雅黑".Localize(), 14f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.metroLabel3.Text = "单位".Localize();
            this.metroLabel2.Font = new Font("微软雅黑".Localize(), 14f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.metroLabel2.Text = "上次进货价".Localize();
            this.metroLabel1.Font = new Font("微软雅黑".Localize(), 14f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.metroLabel1.Text = "规格".Localize();
        }

        #region ILayout Members

        public IViewLocator ViewLocator { get; set; }

        public IWinFormPage CurrentPage { get; set; }

        /// <summary>
        /// CurrentPage must be assigned before this call, or it throws a null reference.
        /// </summary>
        public void RegisterAreas()
        {
            this.CurrentPage.RegisterArea(this, new LayoutAreaName[]
            {
                LayoutAreaName.ProductOfficeEditForRetailDomainKeyBoard
            });
        }

        /// <summary>
        /// Only the keyboard area is handled, and any other area name falls through without
        /// rendering anything.
        /// </summary>
        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {
            switch (areaName)
            {
                case LayoutAreaName.ProductOfficeEditForRetailDomainKeyBoard:
                    this.DoRenderView(pFooter, view, viewModel);
                    break;
            }
        }

        public void ViewBinding(object viewModel)
        {
            // A null view model, or one that is not an EditDomainViewModel, leaves the control
            // unbound.
            if (viewModel is null) return;
            if (viewModel is EditDomainViewModel vm)
            {
                // The keypad is rendered through CurrentPage rather than added to pFooter
                // directly, and it uses the view model's KeybordViewModel.
                this.CurrentPage.RenderWinFormView(LayoutAreaName.ProductOfficeEditForRetailDomainKeyBoard, new PosTouch.Views.ChildViews.Keyboards.Numberboard(""), vm.KeybordViewModel);

                // Item views go into the scrollable panel's InnerPanel and follow the Items
                // collection.
                this.CreateItemsBinding<MSEditDomainItemView, EditDomainViewModel, EditDomainItemViewModel>(pContent.InnerPanel, vm, o => o.Items, true);
                // After binding, the buy-price column title tracks PriceTitle instead of the
                // localized default set in UpdateLocalize.
                this.CreateBinding(this.lblBuyPrice, "Text", vm, vm.GetPropertyName(o => o.PriceTitle));
            }
        }

        #endregion ILayout Members

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // components stays null because InitializeComponent never assigns it, so only the base
            // disposal runs.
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
            this.metroLabel6 = new FenreLor.Controls.MetroLabel();
            this.metroLabel5 = new FenreLor.Controls.MetroLabel();
            this.lblBuyPrice = new FenreLor.Controls.MetroLabel();
            this.metroLabel3 = new FenreLor.Controls.MetroLabel();
            this.metroLabel2 = new FenreLor.Controls.MetroLabel();
            this.metroLabel1 = new FenreLor.Controls.MetroLabel();
            this.pFooter = new FenreLor.Controls.MetroPanel();
            this.SuspendLayout();
            // 
            // pContent
            // 
            this.pContent.AutoScroll = true;
            this.pContent.AutoScrollbar = true;
            this.pContent.BackColor = System.Drawing.Color.White;
            this.pContent.Border = new System.Windows.Forms.Padding(0);
            this.pContent.HorizontalScrollbar = false;
            this.pContent.HorizontalScrollbarSize = 10;
            this.pContent.Location = new System.Drawing.Point(0, 40);
            this.pContent.Name = "pContent";
            this.pContent.ScrollbarStyle = "ScrollBar";
            this.pContent.Size = new System.Drawing.Size(696, 360);
            this.pContent.TabIndex = 3;
            this.pContent.UseSelectable = true;
            this.pContent.VerticalScrollbar = true;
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
            this.listTitle.Size = new System.Drawing.Size(696, 40);
            this.listTitle.Style = "PurchaseStockAddLayout.GridTitle";
            this.listTitle.TabIndex = 16;
            this.listTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // metroLabel6
            // 
            this.metroLabel6.AutoSize = true;
            this.metroLabel6.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel6.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel6.Icon = null;
            this.metroLabel6.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel6.Location = new System.Drawing.Point(598, 11);
            this.metroLabel6.Name = "metroLabel6";
            this.metroLabel6.Size = new System.Drawing.Size(56, 20);
            this.metroLabel6.Style = "PurchaseStockAddLayout.GridTitle";
            this.metroLabel6.TabIndex = 27;
            this.metroLabel6.Text = "赠送数量";
            // 
            // metroLabel5
            // 
            this.metroLabel5.AutoSize = true;
            this.metroLabel5.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel5.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel5.Icon = null;
            this.metroLabel5.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel5.Location = new System.Drawing.Point(505, 11);
            this.metroLabel5.Name = "metroLabel5";
            this.metroLabel5.Size = new System.Drawing.Size(42, 20);
            this.metroLabel5.Style = "PurchaseStockAddLayout.GridTitle";
            this.metroLabel5.TabIndex = 26;
            this.metroLabel5.Text = "进货量";
            // 
            // lblBuyPrice
            // 
            this.lblBuyPrice.AutoSize = true;
            this.lblBuyPrice.Border = new System.Windows.Forms.Padding(0);
            this.lblBuyPrice.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblBuyPrice.Icon = null;
            this.lblBuyPrice.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblBuyPrice.Location = new System.Drawing.Point(398, 11);
            this.lblBuyPrice.Name = "lblBuyPrice";
            this.lblBuyPrice.Size = new System.Drawing.Size(42, 20);
            this.lblBuyPrice.Style = "PurchaseStockAddLayout.GridTitle";
            this.lblBuyPrice.TabIndex = 25;
            this.lblBuyPrice.Text = "进货价";
            // 
            // metroLabel3
            // 
            this.metroLabel3.AutoSize = true;
            this.metroLabel3.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel3.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel3.Icon = null;
            this.metroLabel3.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel3.Location = new System.Drawing.Point(151, 11);
            this.metroLabel3.Name = "metroLabel3";
            this.metroLabel3.Size = new System.Drawing.Size(28, 20);
            this.metroLabel3.Style = "PurchaseStockAddLayout.GridTitle";
            this.metroLabel3.TabIndex = 24;
            this.metroLabel3.Text = "单位";
            // 
            // metroLabel2
            // 
            this.metroLabel2.AutoSize = true;
            this.metroLabel2.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel2.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel2.Icon = null;
            this.metroLabel2.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel2.Location = new System.Drawing.Point(269, 11);
            this.metroLabel2.Name = "metroLabel2";
            this.metroLabel2.Size = new System.Drawing.Size(70, 20);
            this.metroLabel2.Style = "PurchaseStockAddLayout.GridTitle";
            this.metroLabel2.TabIndex = 23;
            this.metroLabel2.Text = "上次进货价";
            // 
            // metroLabel1
            // 
            this.metroLabel1.AutoSize = true;
            this.metroLabel1.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel1.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel1.Icon = null;
            this.metroLabel1.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel1.Location = new System.Drawing.Point(10, 11);
            this.metroLabel1.Name = "metroLabel1";
            this.metroLabel1.Size = new System.Drawing.Size(28, 20);
            this.metroLabel1.Style = "PurchaseStockAddLayout.GridTitle";
            this.metroLabel1.TabIndex = 22;
            this.metroLabel1.Text = "规格";
            // 
            // pFooter
            // 
            this.pFooter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(246)))), ((int)(((byte)(246)))), ((int)(((byte)(246)))));
            this.pFooter.Border = new System.Windows.Forms.Padding(0);
            this.pFooter.Location = new System.Drawing.Point(0, 400);
            this.pFooter.Name = "pFooter";
            this.pFooter.Size = new System.Drawing.Size(696, 240);
            this.pFooter.Style = "PurchaseStockAddLayout.Bottom";
            this.pFooter.TabIndex = 28;
            this.pFooter.UseSelectable = true;
            // 
            // MSEditDomainContentWithKeyboardView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.pFooter);
            this.Controls.Add(this.metroLabel6);
            this.Controls.Add(this.metroLabel5);
            this.Controls.Add(this.lblBuyPrice);
            this.Controls.Add(this.metroLabel3);
            this.Controls.Add(this.metroLabel2);
            this.Controls.Add(this.metroLabel1);
            this.Controls.Add(this.listTitle);
            this.Controls.Add(this.pContent);
            this.HeaderHeight = 0;
            this.HeaderStyle = "PrimaryHue";
            this.Name = "MSEditDomainContentWithKeyboardView";
            this.Size = new System.Drawing.Size(696, 640);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
