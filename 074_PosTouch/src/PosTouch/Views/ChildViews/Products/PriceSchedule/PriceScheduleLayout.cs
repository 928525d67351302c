/*
 * Shows a price-change panel for one product. It has a 40-pixel header with a title and close
 * button, three grey 60-pixel rows for name, barcode and old price, a white row with the new-price
 * text box, and a bottom panel that hosts a numeric keyboard. The constructor builds the controls
 * and then reapplies localized fonts and texts. ViewBinding, given a PriceScheduleViewModel, wires
 * the close button to its command, binds the labels and text box to its properties, and asks the
 * current page to render a Numberboard into the keyboard area. RegisterAreas and RenderView both
 * use the same area name, PriceSchedule_KeyBoard, and RenderView places that view into pContent.
 */
using System;
using System.Linq.Expressions;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels.Products;
using PosTouch.Views.ChildViews.Keyboards;
using FenreLor.Controls;

namespace PosTouch.Views.ChildViews.Products.PriceSchedule
{
    /// <summary>
    /// Implements IWinFormLayout so a page can register this control's keyboard area and push views
    /// into it.
    /// </summary>
    public class PriceScheduleLayout : MetroUserControl, IWinFormLayout
    {
        private FenreLor.Controls.MetroPanel metroPanel1;
        private FenreLor.Controls.MetroButton btnClose;
        private FenreLor.Controls.MetroLabel lblTitle;
        private FenreLor.Controls.MetroLabel lblProductName;
        /// <summary>
        /// Host for the keyboard view. It starts at y 283, a 3-pixel gap below the last row (220 +
        /// 60), and its 240-pixel height brings the control to its 523-pixel total.
        /// </summary>
        private FenreLor.Controls.MetroPanel pContent;
        private FenreLor.Controls.MetroPanel metroPanel2;
        private FenreLor.Controls.MetroLabel metroLabel1;
        private FenreLor.Controls.MetroPanel metroPanel3;
        private FenreLor.Controls.MetroLabel metroLabel2;
        private FenreLor.Controls.MetroPanel metroPanel4;
        private FenreLor.Controls.MetroLabel metroLabel3;
        private FenreLor.Controls.MetroLabel lblName;
        private FenreLor.Controls.MetroLabel lblBarcode;
        private FenreLor.Controls.MetroLabel lblSellPrice;
        private FenreLor.Controls.MetroLabel lblUnit;
        private FenreLor.Controls.MetroLabel lblNewSellPriceUnit;
        /// <summary>
        /// The only editable control; it gets focus and full selection on every layout pass.
        /// </summary>
        private FenreLor.Controls.MetroTextBox txtNewSellPrice;

        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public PriceScheduleLayout()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the localized fonts and texts replace the designer
            // defaults; lblBarcode and lblSellPrice keep their designer text until bound.
            UpdateLocalize();

            this.btnClose.Icon = ResourceManager.GetImageWithDefaultResources("Images.Close12x12.png");
            // These labels have fixed widths, so long unit or product text ends in an ellipsis
            // instead of running past the edge.
            this.lblUnit.AutoEllipsis = true;
            this.lblNewSellPriceUnit.AutoEllipsis = true;
            this.lblName.AutoEllipsis = true;
        }

        /// <summary>
        /// 文本本地化
        /// </summary>
        private void UpdateLocalize()
        {
            // Each font is rebuilt from the localized family name at 16 pixels, matching the
            // designer's size and unit.
            this.lblName.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblName.Text = "商品名称商品名称商品名称商品名称商品".Localize();
            this.lblProductName.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblProductName.Text = "品名：".Localize();
            this.lblTitle.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblTitle.Text = "调价".Localize();
            this.lblBarcode.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel1.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel1.Text = "条码：".Localize();
            this.lblUnit.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblUnit.Text = "元 / kg".Localize();
            this.lblSellPrice.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel2.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel2.Text = "原售价：".Localize();
            this.lblNewSellPriceUnit.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblNewSellPriceUnit.Text = "元 / kg".Localize();
            this.txtNewSellPrice.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel3.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel3.Text = "现售价：".Localize();
        }

        private void PriceScheduleLayout_Load(object sender, EventArgs e)
        {
            this.txtNewSellPrice.Focus();
            this.txtNewSellPrice.SelectAll();
        }

        protected override void OnLayout(System.Windows.Forms.LayoutEventArgs e)
        {
            base.OnLayout(e);

            // Repeated on each layout pass, so focus and selection return to the price box after
            // any relayout and a new entry replaces the whole old value.
            this.txtNewSellPrice.Focus();
            this.txtNewSellPrice.SelectAll();
        }
        #region IWinFormLayout Members

        public IWinFormPage CurrentPage
        {
            get;
            set;
        }

        public IViewLocator ViewLocator
        {
            get;
            set;
        }

        #endregion

        public void RegisterAreas()
        {
            // Ties PriceSchedule_KeyBoard to this layout; it is the only area RenderView handles.
            CurrentPage.RegisterArea(this, LayoutAreaName.PriceSchedule_KeyBoard);
        }

        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {
            // Any other area name is ignored and nothing is shown.
            switch (areaName)
            {
                case LayoutAreaName.PriceSchedule_KeyBoard:
                    this.DoRenderView(pContent, view, viewModel);
                    break;
            }
        }

        public void ViewBinding(object viewModel)
        {
            // A null or other view model type leaves everything unbound and renders no keyboard.
            if (viewModel != null && viewModel is PriceScheduleViewModel)
            {
                var vm = viewModel as PriceScheduleViewModel;

                this.CreateEventBinding(this.btnClose, ControlEventSource.Click, vm.CloseCommand);

                // Property names come from lambdas rather than string literals, so they follow the
                // view model's properties.
                this.CreateBinding(this.lblName, "Text", vm, vm.GetPropertyName(o => o.Name));
                this.CreateBinding(this.lblBarcode, "Text", vm, vm.GetPropertyName(o => o.Barcode));
                this.CreateBinding(this.lblSellPrice, "Text", vm, vm.GetPropertyName(o => o.SellPrice));
                this.CreateBinding(this.lblUnit, "Text", vm, vm.GetPropertyName(o => o.UnitInfo));
                // Both unit labels show the same UnitInfo value.
                this.CreateBinding(this.lblNewSellPriceUnit, "Text", vm, vm.GetPropertyName(o => o.UnitInfo));
                this.CreateBinding(this.txtNewSellPrice, "Text", vm, vm.GetPropertyName(o => o.NewSellPrice));

                // Each call creates a fresh Numberboard and hands it the view model's
                // KeybordViewModel for the keyboard area.
                CurrentPage.RenderWinFormView(LayoutAreaName.PriceSchedule_KeyBoard, new Numberboard(""), vm.KeybordViewModel);
            }
        }

        #region Component Designer generated code

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer components only on explicit disposal; the base call handles the
            // control itself and its children.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.metroPanel1 = new FenreLor.Controls.MetroPanel();
            this.lblName = new FenreLor.Controls.MetroLabel();
            this.lblProductName = new FenreLor.Controls.MetroLabel();
            this.btnClose = new FenreLor.Controls.MetroButton();
            this.lblTitle = new FenreLor.Controls.MetroLabel();
            this.pContent = new FenreLor.Controls.MetroPanel();
            this.metroPanel2 = new FenreLor.Controls.MetroPanel();
            this.lblBarcode = new FenreLor.Controls.MetroLabel();
            this.metroLabel1 = new FenreLor.Controls.MetroLabel();
            this.metroPanel3 = new FenreLor.Controls.MetroPanel();
            this.lblUnit = new FenreLor.Controls.MetroLabel();
            this.lblSellPrice = new FenreLor.Controls.MetroLabel();
            this.metroLabel2 = new FenreLor.Controls.MetroLabel();
            this.metroPanel4 = new FenreLor.Controls.MetroPanel();
            this.lblNewSellPriceUnit = new FenreLor.Controls.MetroLabel();
            this.txtNewSellPrice = new FenreLor.Controls.MetroTextBox();
            this.metroLabel3 = new FenreLor.Controls.MetroLabel();
            this.metroPanel1.SuspendLayout();
            this.metroPanel2.SuspendLayout();
            this.metroPanel3.SuspendLayout();
            this.metroPanel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // metroPanel1
            // 
            this.metroPanel1.BackColor = System.Drawing.Color.FromArgb(242, 242, 242);
            this.metroPanel1.Border = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.metroPanel1.Controls.Add(this.lblName);
            this.metroPanel1.Controls.Add(this.lblProductName);
            this.metroPanel1.Location = new System.Drawing.Point(0, 40);
            this.metroPanel1.Name = "metroPanel1";
            this.metroPanel1.Size = new System.Drawing.Size(400, 60);
            this.metroPanel1.Style = "ProductSchedule";
            this.metroPanel1.TabIndex = 0;
            this.metroPanel1.UseSelectable = true;
            // 
            // lblName
            // 
            this.lblName.Border = new System.Windows.Forms.Padding(0);
            this.lblName.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblName.Icon = null;
            this.lblName.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblName.Location = new System.Drawing.Point(80, 19);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(317, 21);
            this.lblName.Style = "ProductSchedule.Info";
            this.lblName.TabIndex = 14;
            this.lblName.Text = "商品名称商品名称商品名称商品名称商品";
            // 
            // lblProductName
            // 
            this.lblProductName.AutoSize = true;
            this.lblProductName.Border = new System.Windows.Forms.Padding(0);
            this.lblProductName.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblProductName.Icon = null;
            this.lblProductName.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblProductName.Location = new System.Drawing.Point(10, 19);
            this.lblProductName.Name = "lblProductName";
            this.lblProductName.Size = new System.Drawing.Size(48, 21);
            this.lblProductName.Style = "ProductSchedule.InfoTitle";
            this.lblProductName.TabIndex = 13;
            this.lblProductName.Text = "品名：";
            // 
            // btnClose
            // 
            this.btnClose.Border = new System.Windows.Forms.Padding(0);
            this.btnClose.EnableSelectable = true;
            this.btnClose.FullImage = null;
            this.btnClose.Icon = null;
            this.btnClose.IconAlign = null;
            this.btnClose.IconRectangle = new System.Drawing.Rectangle(16, 14, 12, 12);
            this.btnClose.Location = new System.Drawing.Point(360, 0);
            this.btnClose.Name = "btnClose";
            this.btnClose.Radius = -1;
            this.btnClose.Size = new System.Drawing.Size(40, 40);
            this.btnClose.Style = "PrimaryHue";
            this.btnClose.TabIndex = 11;
            this.btnClose.UseSelectable = true;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Border = new System.Windows.Forms.Padding(0);
            this.lblTitle.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblTitle.Icon = null;
            this.lblTitle.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblTitle.Location = new System.Drawing.Point(10, 9);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(32, 21);
            this.lblTitle.Style = "PrimaryHue";
            this.lblTitle.TabIndex = 12;
            this.lblTitle.Text = "调价";
            // 
            // pContent
            // 
            this.pContent.BackColor = System.Drawing.Color.White;
            this.pContent.Border = new System.Windows.Forms.Padding(0);
            this.pContent.Location = new System.Drawing.Point(0, 283);
            this.pContent.Name = "pContent";
            this.pContent.Size = new System.Drawing.Size(400, 240);
            this.pContent.TabIndex = 2;
            this.pContent.UseSelectable = true;
            // 
            // metroPanel2
            // 
            this.metroPanel2.BackColor = System.Drawing.Color.FromArgb(242, 242, 242);
            this.metroPanel2.Border = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.metroPanel2.Controls.Add(this.lblBarcode);
            this.metroPanel2.Controls.Add(this.metroLabel1);
            this.metroPanel2.Location = new System.Drawing.Point(0, 100);
            this.metroPanel2.Name = "metroPanel2";
            this.metroPanel2.Size = new System.Drawing.Size(400, 60);
            this.metroPanel2.Style = "ProductSchedule";
            this.metroPanel2.TabIndex = 13;
            this.metroPanel2.UseSelectable = true;
            // 
            // lblBarcode
            // 
            this.lblBarcode.AutoSize = true;
            this.lblBarcode.Border = new System.Windows.Forms.Padding(0);
            this.lblBarcode.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblBarcode.Icon = null;
            this.lblBarcode.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblBarcode.Location = new System.Drawing.Point(80, 19);
            this.lblBarcode.Name = "lblBarcode";
            this.lblBarcode.Size = new System.Drawing.Size(117, 21);
            this.lblBarcode.Style = "ProductSchedule.Info";
            this.lblBarcode.TabIndex = 15;
            this.lblBarcode.Text = "1234567890123";
            // 
            // metroLabel1
            // 
            this.metroLabel1.AutoSize = true;
            this.metroLabel1.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel1.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel1.Icon = null;
            this.metroLabel1.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel1.Location = new System.Drawing.Point(10, 19);
            this.metroLabel1.Name = "metroLabel1";
            this.metroLabel1.Size = new System.Drawing.Size(48, 21);
            this.metroLabel1.Style = "ProductSchedule.InfoTitle";
            this.metroLabel1.TabIndex = 13;
            this.metroLabel1.Text = "条码：";
            // 
            // metroPanel3
            // 
            this.metroPanel3.BackColor = System.Drawing.Color.FromArgb(242, 242, 242);
            this.metroPanel3.Border = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.metroPanel3.Controls.Add(this.lblUnit);
            this.metroPanel3.Controls.Add(this.lblSellPrice);
            this.metroPanel3.Controls.Add(this.metroLabel2);
            this.metroPanel3.Location = new System.Drawing.Point(0, 160);
            this.metroPanel3.Name = "metroPanel3";
            this.metroPanel3.Size = new System.Drawing.Size(400, 60);
            this.metroPanel3.Style = "ProductSchedule";
            this.metroPanel3.TabIndex = 14;
            this.metroPanel3.UseSelectable = true;
            // 
            // lblUnit
            // 
            this.lblUnit.Border = new System.Windows.Forms.Padding(0);
            this.lblUnit.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblUnit.Icon = null;
            this.lblUnit.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblUnit.Location = new System.Drawing.Point(210, 19);
            this.lblUnit.Name = "lblUnit";
            this.lblUnit.Size = new System.Drawing.Size(187, 21);
            this.lblUnit.Style = "ProductSchedule.InfoTitle";
            this.lblUnit.TabIndex = 17;
            this.lblUnit.Text = "元 / kg";
            // 
            // lblSellPrice
            // 
            this.lblSellPrice.AutoSize = true;
            this.lblSellPrice.Border = new System.Windows.Forms.Padding(0);
            this.lblSellPrice.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblSellPrice.Icon = null;
            this.lblSellPrice.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblSellPrice.Location = new System.Drawing.Point(80, 19);
            this.lblSellPrice.Name = "lblSellPrice";
            this.lblSellPrice.Size = new System.Drawing.Size(58, 21);
            this.lblSellPrice.Style = "ProductSchedule.Info";
            this.lblSellPrice.TabIndex = 16;
            this.lblSellPrice.Text = "9999.99";
            // 
            // metroLabel2
            // 
            this.metroLabel2.AutoSize = true;
            this.metroLabel2.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel2.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel2.Icon = null;
            this.metroLabel2.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel2.Location = new System.Drawing.Point(10, 19);
            this.metroLabel2.Name = "metroLabel2";
            this.metroLabel2.Size = new System.Drawing.Size(64, 21);
            this.metroLabel2.Style = "ProductSchedule.InfoTitle";
            this.metroLabel2.TabIndex = 13;
            this.metroLabel2.Text = "原售价：";
            // 
            // metroPanel4
            // 
            this.metroPanel4.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.metroPanel4.Border = new System.Windows.Forms.Padding(0);
            this.metroPanel4.Controls.Add(this.lblNewSellPriceUnit);
            this.metroPanel4.Controls.Add(this.txtNewSellPrice);
            this.metroPanel4.Controls.Add(this.metroLabel3);
            this.metroPanel4.Location = new System.Drawing.Point(0, 220);
            this.metroPanel4.Name = "metroPanel4";
            this.metroPanel4.Size = new System.Drawing.Size(400, 60);
            this.metroPanel4.Style = "WhiteAccentColor";
            this.metroPanel4.TabIndex = 15;
            this.metroPanel4.UseSelectable = true;
            // 
            // lblNewSellPriceUnit
            // 
            this.lblNewSellPriceUnit.Border = new System.Windows.Forms.Padding(0);
            this.lblNewSellPriceUnit.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblNewSellPriceUnit.Icon = null;
            this.lblNewSellPriceUnit.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblNewSellPriceUnit.Location = new System.Drawing.Point(210, 19);
            this.lblNewSellPriceUnit.Name = "lblNewSellPriceUnit";
            this.lblNewSellPriceUnit.Size = new System.Drawing.Size(187, 21);
            this.lblNewSellPriceUnit.Style = "WhiteAccentColor";
            this.lblNewSellPriceUnit.TabIndex = 22;
            this.lblNewSellPriceUnit.Text = "元 / kg";
            // 
            // txtNewSellPrice
            // 
            this.txtNewSellPrice.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtNewSellPrice.AutoSelectAllText = true;
            this.txtNewSellPrice.Border = new System.Windows.Forms.Padding(1);
            this.txtNewSellPrice.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtNewSellPrice.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.txtNewSellPrice.Lines = new string[0];
            this.txtNewSellPrice.Location = new System.Drawing.Point(80, 10);
            this.txtNewSellPrice.MaxLength = 32767;
            this.txtNewSellPrice.Name = "txtNewSellPrice";
            this.txtNewSellPrice.Padding = new System.Windows.Forms.Padding(9, 9, 0, 0);
            this.txtNewSellPrice.PasswordChar = '\0';
            this.txtNewSellPrice.PromptText = "0";
            this.txtNewSellPrice.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txtNewSellPrice.SelectedText = "";
            this.txtNewSellPrice.SelectionStart = 0;
            this.txtNewSellPrice.Size = new System.Drawing.Size(120, 40);
            this.txtNewSellPrice.Style = "WhiteAccentColorImportantText";
            this.txtNewSellPrice.TabIndex = 21;
            this.txtNewSellPrice.UseSelectable = true;
            // 
            // metroLabel3
            // 
            this.metroLabel3.AutoSize = true;
            this.metroLabel3.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel3.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel3.Icon = null;
            this.metroLabel3.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel3.Location = new System.Drawing.Point(10, 19);
            this.metroLabel3.Name = "metroLabel3";
            this.metroLabel3.Size = new System.Drawing.Size(64, 21);
            this.metroLabel3.Style = "WhiteAccentColor";
            this.metroLabel3.TabIndex = 13;
            this.metroLabel3.Text = "现售价：";
            // 
            // PriceScheduleLayout
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.metroPanel4);
            this.Controls.Add(this.metroPanel3);
            this.Controls.Add(this.metroPanel2);
            this.Controls.Add(this.pContent);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.metroPanel1);
            this.HeaderHeight = 40;
            this.HeaderStyle = "PrimaryHue";
            this.Name = "PriceScheduleLayout";
            this.Size = new System.Drawing.Size(400, 523);
            this.metroPanel1.ResumeLayout(false);
            this.metroPanel1.PerformLayout();
            this.metroPanel2.ResumeLayout(false);
            this.metroPanel2.PerformLayout();
            this.metroPanel3.ResumeLayout(false);
            this.metroPanel3.PerformLayout();
            this.metroPanel4.ResumeLayout(false);
            this.metroPanel4.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
