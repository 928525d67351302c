/*
 * A touch-screen editing panel stacks three regions: a title strip with column header labels at
 * the top, a scrollable item list in the middle and a footer that hosts a numeric keyboard. The
 * constructor builds the controls and then reapplies localized fonts and captions. The hosting
 * page must set CurrentPage before RegisterAreas or ViewBinding is called, since both go through
 * it. ViewBinding, given an EditDomainViewModel, binds the price header, asks the page to render a
 * Numberboard into the keyboard area, and binds the Items collection to child views in the list.
 * RenderView maps that area to the footer panel.
 */
using PeltaLin;
using System.ComponentModel;
using System.Drawing;
using PosTouch.ViewModels.ProductOffice.EditDomain;
using PosTouch.Views.ChildViews.Keyboards;
using FenreLor.Controls;
using PosTouch.Service;
using PosTouch.ViewModels;
using NPOI.SS.Formula.Functions;

namespace PosTouch.Views.ChildViews.ProductOffice.RestaurantVersion.AddInventory
{
    public class EditDomainContentWithKeyboardView : MetroUserControl, IWinFormLayout, IWinFormView
    {

        #region Variables

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private MetroScrollablePanel pContent;
        private MetroLabel listTitle;
        private MetroPanel pFooter;
        private MetroLabel metroLabel6;
        private MetroLabel metroLabel5;
        private MetroLabel lblBuyPrice;
        private MetroLabel metroLabel3;
        private MetroLabel metroLabel2;

        #endregion

        #region Constructors


        public EditDomainContentWithKeyboardView()
        {
            InitializeComponent();
            // This must follow InitializeComponent, because it overwrites the fonts and texts the
            // designer set, and the label fields are null until then.
            UpdateLocalize();
        }

        private void UpdateLocalize()
        {

            // Each label gets a new 14-pixel font whose family name also goes through Localize, so
            // a locale can change the typeface as well as the caption.
            listTitle.Font = new Font("微软雅黑".Localize(), 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            metroLabel6.Font = new Font("微软雅黑".Localize(), 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            metroLabel6.Text = "赠送数量".Localize();
            metroLabel5.Font = new Font("微软雅黑".Localize(), 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            metroLabel5.Text = "进货量".Localize();
            lblBuyPrice.Font = new Font("微软雅黑".Localize(), 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            // This caption stays only until ViewBinding binds the label's Text to PriceTitle.
            lblBuyPrice.Text = "进货价".Localize();
            metroLabel3.Font = new Font("微软雅黑".Localize(), 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            metroLabel3.Text = "单位".Localize();
            metroLabel2.Font = new Font("微软雅黑".Localize(), 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            metroLabel2.Text = "上次进货价".Localize();

        }
        #endregion

        #region IWinFormContent


        public IViewLocator ViewLocator
        {
            get;
            set;
        }

        public IWinFormPage CurrentPage
        {
            get;
            set;
        }

        public void RegisterAreas()
        {
            // Throws if CurrentPage has not been assigned by the host yet.
            this.CurrentPage.RegisterArea(this, LayoutAreaName.ProductOfficeEditForRetailDomainKeyBoard);
        }



        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {
            // Only the keyboard area is placed, inside pFooter; any other area name is ignored
            // without error.
            switch (areaName)
            {
                case LayoutAreaName.ProductOfficeEditForRetailDomainKeyBoard:
                    this.DoRenderView(pFooter, view, viewModel);
                    break;
                default:
                    break;
            }
        }

        public void ViewBinding(object viewModel)
        {
            if (viewModel == null)
            {
                return;
            }
            // View models of any other type leave the control unbound.
            if (viewModel is EditDomainViewModel)
            {
                EditDomainViewModel editProductPageViewModel = (EditDomainViewModel)viewModel;
                this.CreateBinding(lblBuyPrice, "Text", editProductPageViewModel, editProductPageViewModel.GetPropertyName(o => o.PriceTitle));
                // The keyboard is created with an empty string argument and driven by the view
                // model's KeybordViewModel, landing in pFooter through RenderView.
                CurrentPage.RenderWinFormView(LayoutAreaName.ProductOfficeEditForRetailDomainKeyBoard, new Numberboard(""), editProductPageViewModel.KeybordViewModel);
                // Each element of Items gets an EditDomainItemView placed inside the scroll
                // panel's InnerPanel rather than the panel itself.
                this.CreateItemsBinding<EditDomainItemView, EditDomainViewModel, EditDomainItemViewModel>(this.pContent.InnerPanel, editProductPageViewModel, o => o.Items, true);
            }
           
        }
        #endregion

        #region Dispose

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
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
            this.metroLabel2 = new FenreLor.Controls.MetroLabel();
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
            this.pContent.Size = new System.Drawing.Size(560, 360);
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
            this.listTitle.Size = new System.Drawing.Size(560, 40);
            this.listTitle.Style = "PurchaseStockAddLayout.GridTitle";
            this.listTitle.TabIndex = 16;
            this.listTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pFooter
            // 
            this.pFooter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(246)))), ((int)(((byte)(246)))), ((int)(((byte)(246)))));
            this.pFooter.Border = new System.Windows.Forms.Padding(0);
            this.pFooter.Location = new System.Drawing.Point(0, 400);
            this.pFooter.Name = "pFooter";
            this.pFooter.Size = new System.Drawing.Size(560, 240);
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
            this.metroLabel6.Location = new System.Drawing.Point(485, 11);
            this.metroLabel6.Name = "metroLabel6";
            this.metroLabel6.Size = new System.Drawing.Size(56, 20);
            this.metroLabel6.Style = "PurchaseStockAddLayout.GridTitle";
            this.metroLabel6.TabIndex = 33;
            this.metroLabel6.Text = "赠送数量";
            // 
            // metroLabel5
            // 
            this.metroLabel5.AutoSize = true;
            this.metroLabel5.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel5.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel5.Icon = null;
            this.metroLabel5.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel5.Location = new System.Drawing.Point(384, 11);
            this.metroLabel5.Name = "metroLabel5";
            this.metroLabel5.Size = new System.Drawing.Size(42, 20);
            this.metroLabel5.Style = "PurchaseStockAddLayout.GridTitle";
            this.metroLabel5.TabIndex = 32;
            this.metroLabel5.Text = "进货量";
            // 
            // lblBuyPrice
            // 
            this.lblBuyPrice.AutoSize = true;
            this.lblBuyPrice.Border = new System.Windows.Forms.Padding(0);
            this.lblBuyPrice.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblBuyPrice.Icon = null;
            this.lblBuyPrice.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblBuyPrice.Location = new System.Drawing.Point(269, 11);
            this.lblBuyPrice.Name = "lblBuyPrice";
            this.lblBuyPrice.Size = new System.Drawing.Size(42, 20);
            this.lblBuyPrice.Style = "PurchaseStockAddLayout.GridTitle";
            this.lblBuyPrice.TabIndex = 31;
            this.lblBuyPrice.Text = "进货价";
            // 
            // metroLabel3
            // 
            this.metroLabel3.AutoSize = true;
            this.metroLabel3.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel3.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel3.Icon = null;
            this.metroLabel3.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel3.Location = new System.Drawing.Point(14, 11);
            this.metroLabel3.Name = "metroLabel3";
            this.metroLabel3.Size = new System.Drawing.Size(28, 20);
            this.metroLabel3.Style = "PurchaseStockAddLayout.GridTitle";
            this.metroLabel3.TabIndex = 30;
            this.metroLabel3.Text = "单位";
            // 
            // metroLabel2
            // 
            this.metroLabel2.AutoSize = true;
            this.metroLabel2.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel2.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel2.Icon = null;
            this.metroLabel2.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel2.Location = new System.Drawing.Point(132, 11);
            this.metroLabel2.Name = "metroLabel2";
            this.metroLabel2.Size = new System.Drawing.Size(70, 20);
            this.metroLabel2.Style = "PurchaseStockAddLayout.GridTitle";
            this.metroLabel2.TabIndex = 29;
            this.metroLabel2.Text = "上次进货价";
            // 
            // EditDomainContentWithKeyboardView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.metroLabel6);
            this.Controls.Add(this.metroLabel5);
            this.Controls.Add(this.lblBuyPrice);
            this.Controls.Add(this.metroLabel3);
            this.Controls.Add(this.metroLabel2);
            this.Controls.Add(this.pFooter);
            this.Controls.Add(this.listTitle);
            this.Controls.Add(this.pContent);
            this.HeaderHeight = 0;
            this.HeaderStyle = "PrimaryHue";
            this.Name = "EditDomainContentWithKeyboardView";
            this.Size = new System.Drawing.Size(560, 640);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        /// <summary>
        /// The explicit interface member forwards to Control.Name, so the framework and the
        /// designer share one name.
        /// </summary>
        string IWinFormView.Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                base.Name = value;
            }
        }


        #endregion

    }
}
