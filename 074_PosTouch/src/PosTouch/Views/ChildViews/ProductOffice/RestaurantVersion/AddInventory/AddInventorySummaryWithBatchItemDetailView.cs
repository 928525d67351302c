/*
 * Builds one fixed row, 859 by 50 pixels, for editing a single unit line of an inventory entry:
 * unit name, supplier, batch number, production and expiry dates, buy price, quantity and gift
 * quantity. The constructor lays out the controls and then replaces their fonts with localized
 * ones. ViewBinding later ties each control to an EditDomainItemViewModel and to its option
 * component. Empty bordered labels sit behind the text boxes, so every column reads as one grid
 * cell.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FenreLor.Controls;
using PosTouch.ViewModels.ProductOffice.EditDomain;
using PeltaLin;

namespace PosTouch.Views.ChildViews.ProductOffice.RestaurantVersion.AddInventory
{
    public class AddInventorySummaryWithBatchItemDetailView : FenreLor.Controls.MetroPanel, IWinFormView
    {
        
        private MetroLabel lblGiftQuantity;
        private MetroLabel lblQuantity;
        private MetroLabel lblBuyPrice;
        private MetroTextBox txtBuyPrice;
        private MetroLabel lblUnit;
        private MetroLabel lblSupply;

        private MetroTextBox txtQuantity;
        private MetroTextBox txtGiftQuantity;
        private MetroLabel lblBatchNo;
        private MetroTextBox txtBatchNo;
        /// <summary>
        /// Has no binding; its "-" text, pushed right by a 118-pixel left padding, lands between
        /// the two date pickers, and the label spans both pickers as one cell.
        /// </summary>
        private MetroLabel metroLabel2;

        
        private DateTimePicker dtpBegin;
        private DateTimePicker dtpEnd;
        
        private IContainer components = null;

        public AddInventorySummaryWithBatchItemDetailView()
        {
            this.InitializeComponent();
            // Must follow InitializeComponent, because it writes to controls that exist only after
            // it; it swaps each designer font for one whose family name passes through Localize,
            // and does the same to the unit label's placeholder text.
            this.UpdateLocalize();
            // Set after layout so the row stretches with its parent's width while its top-left
            // corner stays fixed.
            this.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
        }

        private void UpdateLocalize()
        {
            this.dtpEnd.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.dtpBegin.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.txtBatchNo.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.txtGiftQuantity.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.txtQuantity.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.txtBuyPrice.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.lblUnit.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.lblUnit.Text = "规格/单位".Localize();
            this.lblSupply.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, FontStyle.Regular, GraphicsUnit.Pixel);

        }

        public IViewLocator ViewLocator { get; set; }
        public IWinFormPage CurrentPage { get; set; }

        public void ViewBinding(object viewModel)
        {
            // Null or any other view model type leaves every control unbound and showing its
            // designer text.
            if (viewModel != null && viewModel is EditDomainItemViewModel)
            {
                var childModel = viewModel as EditDomainItemViewModel;
                this.CreateBinding(this.lblUnit, "Text", childModel, childModel.GetPropertyName(o => o.Name));
                this.CreateBinding(this.txtQuantity, "Text", childModel, childModel.GetPropertyName(o => o.Quantity), true, DataSourceUpdateMode.OnPropertyChanged, "0", "");
                // Quantity, gift quantity, batch number and both dates follow IsQuantityEnable,
                // while the price has its own switch, IsEditPrice.
                this.CreateBinding(this.txtQuantity, "Enabled", childModel, childModel.GetPropertyName(o => o.IsQuantityEnable));
                this.CreateBinding(this.txtGiftQuantity, "Text", childModel, childModel.GetPropertyName(o => o.GiftQuantity), true, DataSourceUpdateMode.OnPropertyChanged, "0", "");
                this.CreateBinding(this.txtGiftQuantity, "Enabled", childModel, childModel.GetPropertyName(o => o.IsQuantityEnable));
                // Read as a .NET numeric format, "0.###" shows up to three decimals and drops
                // trailing zeros: 12.5 shows as 12.5, 3 as 3, and 1.23456 as 1.235.
                this.CreateBinding(this.txtBuyPrice, "Text", childModel, childModel.GetPropertyName(o => o.Price), true, DataSourceUpdateMode.OnPropertyChanged, "0", "0.###");
                this.CreateBinding(this.txtBuyPrice, "Enabled", childModel, childModel.GetPropertyName(o => o.IsEditPrice));
                // Batch and date values live on this separate object, and the controls stay bound
                // to the reference taken here.
                var optionComponent = childModel.AddInventoryOptionComponent;
                this.CreateBinding(this.txtBatchNo, "Text", optionComponent, optionComponent.GetPropertyName(o => o.BatchNumber));
                this.CreateBinding(this.txtBatchNo, "Enabled", childModel, childModel.GetPropertyName(o => o.IsQuantityEnable));
                this.CreateBinding(this.dtpBegin, "Value", optionComponent, optionComponent.GetPropertyName(o => o.ProductionDate));
                this.CreateBinding(this.dtpBegin, "Enabled", childModel, childModel.GetPropertyName(o => o.IsQuantityEnable));
                this.CreateBinding(this.dtpEnd, "Value", optionComponent, optionComponent.GetPropertyName(o => o.ExpiryDate));
                this.CreateBinding(this.dtpEnd, "Enabled", childModel, childModel.GetPropertyName(o => o.IsQuantityEnable));
                this.CreateBinding(this.lblSupply, "Text", childModel, childModel.GetPropertyName(o => o.SupplierName), true, DataSourceUpdateMode.OnPropertyChanged, "无", "");
                // CurrentPage is read at this point, so it must be set before ViewBinding runs for
                // the supplier command to receive the page.
                this.CreateEventBinding(this, this.lblSupply, ControlEventSource.Click, childModel.SupplierChooseCommand, CurrentPage);
            }
            
        }

        #region 组件设计器生成的代码
        protected override void Dispose(bool disposing)
        {
            // The code shown never assigns components, so this check keeps Dispose from failing on
            // null; base.Dispose still releases the child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each text box is added to Controls before the empty label that frames it. WinForms draws
        /// earlier-added children on top, so the box stays visible above its cell.
        /// </summary>
        private void InitializeComponent()
        {
            this.dtpEnd = new System.Windows.Forms.DateTimePicker();
            this.dtpBegin = new System.Windows.Forms.DateTimePicker();
            this.metroLabel2 = new FenreLor.Controls.MetroLabel();
            this.txtBatchNo = new FenreLor.Controls.MetroTextBox();
            this.lblBatchNo = new FenreLor.Controls.MetroLabel();
            this.txtGiftQuantity = new FenreLor.Controls.MetroTextBox();
            this.txtQuantity = new FenreLor.Controls.MetroTextBox();
            this.lblGiftQuantity = new FenreLor.Controls.MetroLabel();
            this.txtBuyPrice = new FenreLor.Controls.MetroTextBox();
            this.lblQuantity = new FenreLor.Controls.MetroLabel();
            this.lblBuyPrice = new FenreLor.Controls.MetroLabel();
            this.lblUnit = new FenreLor.Controls.MetroLabel();
            this.lblSupply = new FenreLor.Controls.MetroLabel();
            this.SuspendLayout();
            // 
            // dtpEnd
            // 
            this.dtpEnd.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.dtpEnd.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpEnd.Location = new System.Drawing.Point(527, 13);
            this.dtpEnd.Name = "dtpEnd";
            this.dtpEnd.Size = new System.Drawing.Size(102, 26);
            this.dtpEnd.TabIndex = 30;
            // 
            // dtpBegin
            // 
            this.dtpBegin.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.dtpBegin.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpBegin.Location = new System.Drawing.Point(396, 13);
            this.dtpBegin.Name = "dtpBegin";
            this.dtpBegin.Size = new System.Drawing.Size(102, 26);
            this.dtpBegin.TabIndex = 29;
            // 
            // metroLabel2
            // 
            this.metroLabel2.Border = new System.Windows.Forms.Padding(1, 0, 0, 1);
            this.metroLabel2.Icon = null;
            this.metroLabel2.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel2.Location = new System.Drawing.Point(391, 0);
            this.metroLabel2.Name = "metroLabel2";
            this.metroLabel2.Padding = new System.Windows.Forms.Padding(118, 21, 0, 0);
            this.metroLabel2.Size = new System.Drawing.Size(243, 50);
            this.metroLabel2.Style = "WhiteAccentColor";
            this.metroLabel2.TabIndex = 3;
            this.metroLabel2.Text = "-";
            // 
            // txtBatchNo
            // 
            this.txtBatchNo.AutoSelectAllText = true;
            this.txtBatchNo.Border = new System.Windows.Forms.Padding(1);
            this.txtBatchNo.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtBatchNo.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.txtBatchNo.Lines = new string[0];
            this.txtBatchNo.Location = new System.Drawing.Point(272, 8);
            this.txtBatchNo.Margin = new System.Windows.Forms.Padding(0);
            this.txtBatchNo.MaxLength = 32767;
            this.txtBatchNo.Name = "txtBatchNo";
            this.txtBatchNo.Padding = new System.Windows.Forms.Padding(0, 7, 10, 0);
            this.txtBatchNo.PasswordChar = '\0';
            this.txtBatchNo.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txtBatchNo.SelectedText = "";
            this.txtBatchNo.SelectionStart = 0;
            this.txtBatchNo.Size = new System.Drawing.Size(110, 34);
            this.txtBatchNo.Style = "WhiteAccentColorImportantText";
            this.txtBatchNo.TabIndex = 27;
            this.txtBatchNo.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtBatchNo.UseSelectable = true;
            // 
            // lblBatchNo
            // 
            this.lblBatchNo.Border = new System.Windows.Forms.Padding(1, 0, 0, 1);
            this.lblBatchNo.Icon = null;
            this.lblBatchNo.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblBatchNo.Location = new System.Drawing.Point(263, 0);
            this.lblBatchNo.Name = "lblBatchNo";
            this.lblBatchNo.Size = new System.Drawing.Size(127, 50);
            this.lblBatchNo.Style = "WhiteAccentColor";
            this.lblBatchNo.TabIndex = 2;
            // 
            // txtGiftQuantity
            // 
            this.txtGiftQuantity.AutoSelectAllText = true;
            this.txtGiftQuantity.Border = new System.Windows.Forms.Padding(1);
            this.txtGiftQuantity.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtGiftQuantity.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.txtGiftQuantity.Lines = new string[0];
            this.txtGiftQuantity.Location = new System.Drawing.Point(795, 9);
            this.txtGiftQuantity.Margin = new System.Windows.Forms.Padding(0);
            this.txtGiftQuantity.MaxLength = 32767;
            this.txtGiftQuantity.Name = "txtGiftQuantity";
            this.txtGiftQuantity.Padding = new System.Windows.Forms.Padding(0, 7, 10, 0);
            this.txtGiftQuantity.PasswordChar = '\0';
            this.txtGiftQuantity.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txtGiftQuantity.SelectedText = "";
            this.txtGiftQuantity.SelectionStart = 0;
            this.txtGiftQuantity.Size = new System.Drawing.Size(60, 34);
            this.txtGiftQuantity.Style = "WhiteAccentColorImportantText";
            this.txtGiftQuantity.TabIndex = 24;
            this.txtGiftQuantity.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtGiftQuantity.UseSelectable = true;
            // 
            // txtQuantity
            // 
            this.txtQuantity.AutoSelectAllText = true;
            this.txtQuantity.Border = new System.Windows.Forms.Padding(1);
            this.txtQuantity.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtQuantity.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.txtQuantity.Lines = new string[0];
            this.txtQuantity.Location = new System.Drawing.Point(720, 9);
            this.txtQuantity.Margin = new System.Windows.Forms.Padding(0);
            this.txtQuantity.MaxLength = 32767;
            this.txtQuantity.Name = "txtQuantity";
            this.txtQuantity.Padding = new System.Windows.Forms.Padding(0, 7, 10, 0);
            this.txtQuantity.PasswordChar = '\0';
            this.txtQuantity.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txtQuantity.SelectedText = "";
            this.txtQuantity.SelectionStart = 0;
            this.txtQuantity.Size = new System.Drawing.Size(60, 34);
            this.txtQuantity.Style = "WhiteAccentColorImportantText";
            this.txtQuantity.TabIndex = 23;
            this.txtQuantity.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtQuantity.UseSelectable = true;
            // 
            // lblGiftQuantity
            // 
            this.lblGiftQuantity.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblGiftQuantity.Border = new System.Windows.Forms.Padding(1, 0, 0, 1);
            this.lblGiftQuantity.Icon = null;
            this.lblGiftQuantity.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblGiftQuantity.Location = new System.Drawing.Point(787, 0);
            this.lblGiftQuantity.Name = "lblGiftQuantity";
            this.lblGiftQuantity.Size = new System.Drawing.Size(68, 50);
            this.lblGiftQuantity.Style = "WhiteAccentColor";
            this.lblGiftQuantity.TabIndex = 6;
            // 
            // txtBuyPrice
            // 
            this.txtBuyPrice.AutoSelectAllText = true;
            this.txtBuyPrice.Border = new System.Windows.Forms.Padding(1);
            this.txtBuyPrice.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtBuyPrice.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.txtBuyPrice.Lines = new string[0];
            this.txtBuyPrice.Location = new System.Drawing.Point(644, 9);
            this.txtBuyPrice.Margin = new System.Windows.Forms.Padding(0);
            this.txtBuyPrice.MaxLength = 32767;
            this.txtBuyPrice.Name = "txtBuyPrice";
            this.txtBuyPrice.Padding = new System.Windows.Forms.Padding(0, 7, 10, 0);
            this.txtBuyPrice.PasswordChar = '\0';
            this.txtBuyPrice.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txtBuyPrice.SelectedText = "";
            this.txtBuyPrice.SelectionStart = 0;
            this.txtBuyPrice.Size = new System.Drawing.Size(60, 34);
            this.txtBuyPrice.Style = "WhiteAccentColorImportantText";
            this.txtBuyPrice.TabIndex = 8;
            this.txtBuyPrice.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtBuyPrice.UseSelectable = true;
            // 
            // lblQuantity
            // 
            this.lblQuantity.Border = new System.Windows.Forms.Padding(1, 0, 0, 1);
            this.lblQuantity.Icon = null;
            this.lblQuantity.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblQuantity.Location = new System.Drawing.Point(711, 0);
            this.lblQuantity.Name = "lblQuantity";
            this.lblQuantity.Size = new System.Drawing.Size(75, 50);
            this.lblQuantity.Style = "WhiteAccentColor";
            this.lblQuantity.TabIndex = 5;
            // 
            // lblBuyPrice
            // 
            this.lblBuyPrice.Border = new System.Windows.Forms.Padding(1, 0, 0, 1);
            this.lblBuyPrice.Icon = null;
            this.lblBuyPrice.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblBuyPrice.Location = new System.Drawing.Point(635, 0);
            this.lblBuyPrice.Name = "lblBuyPrice";
            this.lblBuyPrice.Size = new System.Drawing.Size(75, 50);
            this.lblBuyPrice.Style = "WhiteAccentColor";
            this.lblBuyPrice.TabIndex = 4;
            // 
            // lblUnit
            // 
            this.lblUnit.Border = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.lblUnit.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblUnit.Icon = null;
            this.lblUnit.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblUnit.Location = new System.Drawing.Point(0, 0);
            this.lblUnit.Name = "lblUnit";
            this.lblUnit.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.lblUnit.Size = new System.Drawing.Size(86, 50);
            this.lblUnit.Style = "WhiteAccentColor";
            this.lblUnit.TabIndex = 18;
            this.lblUnit.Text = "规格/单位";
            this.lblUnit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSupply
            // 
            this.lblSupply.Border = new System.Windows.Forms.Padding(1, 0, 0, 1);
            this.lblSupply.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblSupply.Icon = null;
            this.lblSupply.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblSupply.Location = new System.Drawing.Point(86, 0);
            this.lblSupply.Name = "lblSupply";
            this.lblSupply.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.lblSupply.Size = new System.Drawing.Size(176, 50);
            this.lblSupply.Style = "WhiteAccentColor";
            this.lblSupply.TabIndex = 1;
            this.lblSupply.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // AddInventorySummaryWithBatchItemDetailView
            // 
            this.Controls.Add(this.dtpEnd);
            this.Controls.Add(this.dtpBegin);
            this.Controls.Add(this.metroLabel2);
            this.Controls.Add(this.txtBatchNo);
            this.Controls.Add(this.lblBatchNo);
            this.Controls.Add(this.txtGiftQuantity);
            this.Controls.Add(this.txtQuantity);
            this.Controls.Add(this.lblGiftQuantity);
            this.Controls.Add(this.txtBuyPrice);
            this.Controls.Add(this.lblQuantity);
            this.Controls.Add(this.lblBuyPrice);
            this.Controls.Add(this.lblUnit);
            this.Controls.Add(this.lblSupply);
            this.Name = "AddInventorySummaryWithBatchItemDetailView";
            this.Size = new System.Drawing.Size(859, 50);
            this.Style = "WhiteAccentColor";
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Explicit IWinFormView member that forwards to Control.Name, the same value
        /// InitializeComponent sets.
        /// </summary>
        string IWinFormView.Name
        {
            get { return this.Name; }
            set { this.Name = value; }
        }
    }
}
