namespace PosTouch.Views.ChildViews.Products.ProductEditor
{
    partial class OrdinaryProductView
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.metroPanel1 = new FenreLor.Controls.MetroPanel();
            this.btnConfirm = new FenreLor.Controls.MetroButton();
            this.btnCancel = new FenreLor.Controls.MetroButton();
            this.metroPanel2 = new FenreLor.Controls.MetroPanel();
            this.btnCategory = new FenreLor.Controls.MetroButton();
            this.metroLabel6 = new FenreLor.Controls.MetroLabel();
            this.metroLabel2 = new FenreLor.Controls.MetroLabel();
            this.metroLabel13 = new FenreLor.Controls.MetroLabel();
            this.pnlExpand = new FenreLor.Controls.MetroPanel();
            this.btnSupply = new FenreLor.Controls.MetroButton();
            this.metroLabel5 = new FenreLor.Controls.MetroLabel();
            this.txtProductRemark = new FenreLor.Controls.MetroTextBox();
            this.metroLabel4 = new FenreLor.Controls.MetroLabel();
            this.btnIsCustomerPrice = new FenreLor.Controls.MetroButton();
            this.labCustomerPrice = new FenreLor.Controls.MetroLabel();
            this.txtCustomerPrice = new FenreLor.Controls.MetroTextBox();
            this.metroLabel3 = new FenreLor.Controls.MetroLabel();
            this.metroLabel1 = new FenreLor.Controls.MetroLabel();
            this.metroLabel7 = new FenreLor.Controls.MetroLabel();
            this.btnExpand = new FenreLor.Controls.MetroButton();
            this.btnCreateBarCode = new FenreLor.Controls.MetroButton();
            this.labProductBuyPrice = new FenreLor.Controls.MetroLabel();
            this.txtProductBuyPrice = new FenreLor.Controls.MetroTextBox();
            this.labStock = new FenreLor.Controls.MetroLabel();
            this.txtStock = new FenreLor.Controls.MetroTextBox();
            this.labProductSellPrice = new FenreLor.Controls.MetroLabel();
            this.txtProductSellPrice = new FenreLor.Controls.MetroTextBox();
            this.labAttribute4 = new FenreLor.Controls.MetroLabel();
            this.txtAttribute4 = new FenreLor.Controls.MetroTextBox();
            this.labProductCategory = new FenreLor.Controls.MetroLabel();
            this.labProductName = new FenreLor.Controls.MetroLabel();
            this.txtProductName = new FenreLor.Controls.MetroTextBox();
            this.labBarCode = new FenreLor.Controls.MetroLabel();
            this.txtBarCode = new FenreLor.Controls.MetroTextBox();
            this.metroPanel1.SuspendLayout();
            this.metroPanel2.SuspendLayout();
            this.pnlExpand.SuspendLayout();
            this.metroLabel5.SuspendLayout();
            this.metroLabel4.SuspendLayout();
            this.labCustomerPrice.SuspendLayout();
            this.metroLabel7.SuspendLayout();
            this.labProductBuyPrice.SuspendLayout();
            this.labStock.SuspendLayout();
            this.labProductSellPrice.SuspendLayout();
            this.labAttribute4.SuspendLayout();
            this.labProductName.SuspendLayout();
            this.labBarCode.SuspendLayout();
            this.SuspendLayout();
            // 
            // metroPanel1
            // 
            this.metroPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.metroPanel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.metroPanel1.Border = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.metroPanel1.Controls.Add(this.btnConfirm);
            this.metroPanel1.Controls.Add(this.btnCancel);
            this.metroPanel1.Location = new System.Drawing.Point(0, 648);
            this.metroPanel1.Name = "metroPanel1";
            this.metroPanel1.Size = new System.Drawing.Size(1369, 60);
            this.metroPanel1.Style = "WhiteAccentColor";
            this.metroPanel1.TabIndex = 7;
            this.metroPanel1.UseSelectable = true;
            // 
            // btnConfirm
            // 
            this.btnConfirm.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnConfirm.Border = new System.Windows.Forms.Padding(0);
            this.btnConfirm.EnableSelectable = true;
            this.btnConfirm.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.btnConfirm.FullImage = null;
            this.btnConfirm.Icon = null;
            this.btnConfirm.IconAlign = null;
            this.btnConfirm.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.btnConfirm.Location = new System.Drawing.Point(648, 10);
            this.btnConfirm.Margin = new System.Windows.Forms.Padding(2);
            this.btnConfirm.Name = "btnConfirm";
            this.btnConfirm.Radius = -1;
            this.btnConfirm.Size = new System.Drawing.Size(180, 40);
            this.btnConfirm.Style = "WarningAccentColor";
            this.btnConfirm.TabIndex = 2;
            this.btnConfirm.Text = "保存";
            this.btnConfirm.UseSelectable = true;
            this.btnConfirm.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Border = new System.Windows.Forms.Padding(0);
            this.btnCancel.EnableSelectable = true;
            this.btnCancel.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.btnCancel.FullImage = null;
            this.btnCancel.Icon = null;
            this.btnCancel.IconAlign = null;
            this.btnCancel.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.btnCancel.Location = new System.Drawing.Point(538, 10);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(2);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Radius = -1;
            this.btnCancel.Size = new System.Drawing.Size(100, 40);
            this.btnCancel.Style = "AdditionalAccentColor";
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseSelectable = true;
            // 
            // metroPanel2
            // 
            this.metroPanel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.metroPanel2.Border = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.metroPanel2.Controls.Add(this.btnCategory);
            this.metroPanel2.Controls.Add(this.metroLabel6);
            this.metroPanel2.Controls.Add(this.metroLabel2);
            this.metroPanel2.Controls.Add(this.metroLabel13);
            this.metroPanel2.Controls.Add(this.pnlExpand);
            this.metroPanel2.Controls.Add(this.metroLabel7);
            this.metroPanel2.Controls.Add(this.btnCreateBarCode);
            this.metroPanel2.Controls.Add(this.labProductBuyPrice);
            this.metroPanel2.Controls.Add(this.labStock);
            this.metroPanel2.Controls.Add(this.labProductSellPrice);
            this.metroPanel2.Controls.Add(this.labAttribute4);
            this.metroPanel2.Controls.Add(this.labProductCategory);
            this.metroPanel2.Controls.Add(this.labProductName);
            this.metroPanel2.Controls.Add(this.labBarCode);
            this.metroPanel2.Location = new System.Drawing.Point(483, 0);
            this.metroPanel2.Name = "metroPanel2";
            this.metroPanel2.Size = new System.Drawing.Size(402, 648);
            this.metroPanel2.Style = "ProductEditorView.BackColorWhite";
            this.metroPanel2.TabIndex = 8;
            this.metroPanel2.UseSelectable = true;
            // 
            // btnCategory
            // 
            this.btnCategory.Border = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.btnCategory.EnableSelectable = true;
            this.btnCategory.Font = new System.Drawing.Font("微软雅黑", 12F);
            this.btnCategory.FullImage = null;
            this.btnCategory.Icon = null;
            this.btnCategory.IconAlign = null;
            this.btnCategory.IconRectangle = new System.Drawing.Rectangle(0, 0, 48, 24);
            this.btnCategory.Location = new System.Drawing.Point(91, 80);
            this.btnCategory.Name = "btnCategory";
            this.btnCategory.Padding = new System.Windows.Forms.Padding(12, 0, 0, 0);
            this.btnCategory.Radius = -1;
            this.btnCategory.Size = new System.Drawing.Size(310, 39);
            this.btnCategory.Style = "WhiteAccentColorImportantText";
            this.btnCategory.TabIndex = 147;
            this.btnCategory.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCategory.UseSelectable = true;
            // 
            // metroLabel6
            // 
            this.metroLabel6.AutoSize = true;
            this.metroLabel6.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel6.Icon = null;
            this.metroLabel6.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel6.Location = new System.Drawing.Point(72, 96);
            this.metroLabel6.Name = "metroLabel6";
            this.metroLabel6.Size = new System.Drawing.Size(6, 12);
            this.metroLabel6.Style = "ProductEditorViewColorSizeWarning";
            this.metroLabel6.TabIndex = 102;
            this.metroLabel6.Text = "*";
            // 
            // metroLabel2
            // 
            this.metroLabel2.AutoSize = true;
            this.metroLabel2.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel2.Icon = null;
            this.metroLabel2.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel2.Location = new System.Drawing.Point(73, 16);
            this.metroLabel2.Name = "metroLabel2";
            this.metroLabel2.Size = new System.Drawing.Size(6, 12);
            this.metroLabel2.Style = "ProductEditorViewColorSizeWarning";
            this.metroLabel2.TabIndex = 101;
            this.metroLabel2.Text = "*";
            // 
            // metroLabel13
            // 
            this.metroLabel13.AutoSize = true;
            this.metroLabel13.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel13.Icon = null;
            this.metroLabel13.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel13.Location = new System.Drawing.Point(73, 55);
            this.metroLabel13.Name = "metroLabel13";
            this.metroLabel13.Size = new System.Drawing.Size(6, 12);
            this.metroLabel13.Style = "ProductEditorViewColorSizeWarning";
            this.metroLabel13.TabIndex = 100;
            this.metroLabel13.Text = "*";
            // 
            // pnlExpand
            // 
            this.pnlExpand.BackColor = System.Drawing.Color.White;
            this.pnlExpand.Border = new System.Windows.Forms.Padding(0);
            this.pnlExpand.Controls.Add(this.btnSupply);
            this.pnlExpand.Controls.Add(this.metroLabel5);
            this.pnlExpand.Controls.Add(this.metroLabel4);
            this.pnlExpand.Controls.Add(this.labCustomerPrice);
            this.pnlExpand.Controls.Add(this.metroLabel3);
            this.pnlExpand.Controls.Add(this.metroLabel1);
            this.pnlExpand.Location = new System.Drawing.Point(1, 280);
            this.pnlExpand.Name = "pnlExpand";
            this.pnlExpand.Size = new System.Drawing.Size(400, 368);
            this.pnlExpand.TabIndex = 13;
            this.pnlExpand.UseSelectable = true;
            // 
            // btnSupply
            // 
            this.btnSupply.Border = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.btnSupply.EnableSelectable = true;
            this.btnSupply.Font = new System.Drawing.Font("微软雅黑", 12F);
            this.btnSupply.FullImage = null;
            this.btnSupply.Icon = null;
            this.btnSupply.IconAlign = null;
            this.btnSupply.IconRectangle = new System.Drawing.Rectangle(0, 0, 48, 24);
            this.btnSupply.Location = new System.Drawing.Point(90, -1);
            this.btnSupply.Name = "btnSupply";
            this.btnSupply.Padding = new System.Windows.Forms.Padding(12, 0, 0, 0);
            this.btnSupply.Radius = -1;
            this.btnSupply.Size = new System.Drawing.Size(311, 40);
            this.btnSupply.Style = "WhiteAccentColorImportantText";
            this.btnSupply.TabIndex = 146;
            this.btnSupply.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSupply.UseSelectable = true;
            // 
            // metroLabel5
            // 
            this.metroLabel5.Border = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.metroLabel5.Controls.Add(this.txtProductRemark);
            this.metroLabel5.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel5.Icon = null;
            this.metroLabel5.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel5.Location = new System.Drawing.Point(1, 80);
            this.metroLabel5.Name = "metroLabel5";
            this.metroLabel5.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.metroLabel5.Size = new System.Drawing.Size(400, 288);
            this.metroLabel5.Style = "SubheadAccentColor";
            this.metroLabel5.TabIndex = 99;
            this.metroLabel5.Text = "商品备注";
            // 
            // txtProductRemark
            // 
            this.txtProductRemark.AutoSelectAllText = true;
            this.txtProductRemark.Border = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.txtProductRemark.Font = new System.Drawing.Font("微软雅黑", 12F);
            this.txtProductRemark.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.txtProductRemark.IsNumberValidation = false;
            this.txtProductRemark.Lines = new string[0];
            this.txtProductRemark.Location = new System.Drawing.Point(89, 0);
            this.txtProductRemark.MaxLength = 200;
            this.txtProductRemark.Multiline = true;
            this.txtProductRemark.Name = "txtProductRemark";
            this.txtProductRemark.Padding = new System.Windows.Forms.Padding(12, 10, 0, 0);
            this.txtProductRemark.PasswordChar = '\0';
            this.txtProductRemark.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txtProductRemark.SelectedText = "";
            this.txtProductRemark.SelectionStart = 0;
            this.txtProductRemark.Size = new System.Drawing.Size(310, 285);
            this.txtProductRemark.Style = "WhiteAccentColorImportantText";
            this.txtProductRemark.TabIndex = 1;
            this.txtProductRemark.UseSelectable = true;
            // 
            // metroLabel4
            // 
            this.metroLabel4.Border = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.metroLabel4.Controls.Add(this.btnIsCustomerPrice);
            this.metroLabel4.Icon = null;
            this.metroLabel4.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel4.Location = new System.Drawing.Point(90, 40);
            this.metroLabel4.Name = "metroLabel4";
            this.metroLabel4.Size = new System.Drawing.Size(110, 39);
            this.metroLabel4.Style = "WhiteAccentColorImportantText";
            this.metroLabel4.TabIndex = 17;
            // 
            // btnIsCustomerPrice
            // 
            this.btnIsCustomerPrice.Border = new System.Windows.Forms.Padding(0);
            this.btnIsCustomerPrice.EnableSelectable = true;
            this.btnIsCustomerPrice.FullImage = null;
            this.btnIsCustomerPrice.Icon = null;
            this.btnIsCustomerPrice.IconAlign = null;
            this.btnIsCustomerPrice.IconRectangle = new System.Drawing.Rectangle(0, 0, 48, 24);
            this.btnIsCustomerPrice.Location = new System.Drawing.Point(10, 8);
            this.btnIsCustomerPrice.Name = "btnIsCustomerPrice";
            this.btnIsCustomerPrice.Radius = -1;
            this.btnIsCustomerPrice.Size = new System.Drawing.Size(48, 24);
            this.btnIsCustomerPrice.TabIndex = 18;
            this.btnIsCustomerPrice.Text = "metroButton2";
            this.btnIsCustomerPrice.UseSelectable = true;
            // 
            // labCustomerPrice
            // 
            this.labCustomerPrice.Border = new System.Windows.Forms.Padding(1, 0, 0, 1);
            this.labCustomerPrice.Controls.Add(this.txtCustomerPrice);
            this.labCustomerPrice.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labCustomerPrice.Icon = null;
            this.labCustomerPrice.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.labCustomerPrice.Location = new System.Drawing.Point(200, 40);
            this.labCustomerPrice.Name = "labCustomerPrice";
            this.labCustomerPrice.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.labCustomerPrice.Size = new System.Drawing.Size(200, 40);
            this.labCustomerPrice.Style = "SubheadAccentColor";
            this.labCustomerPrice.TabIndex = 16;
            this.labCustomerPrice.Text = "会员价                              元";
            this.labCustomerPrice.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtCustomerPrice
            // 
            this.txtCustomerPrice.AutoSelectAllText = true;
            this.txtCustomerPrice.Border = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.txtCustomerPrice.Font = new System.Drawing.Font("微软雅黑", 12F);
            this.txtCustomerPrice.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.txtCustomerPrice.IsNumberValidation = true;
            this.txtCustomerPrice.Lines = new string[0];
            this.txtCustomerPrice.Location = new System.Drawing.Point(90, 0);
            this.txtCustomerPrice.MaxLength = 8;
            this.txtCustomerPrice.Name = "txtCustomerPrice";
            this.txtCustomerPrice.Padding = new System.Windows.Forms.Padding(12, 10, 0, 0);
            this.txtCustomerPrice.PasswordChar = '\0';
            this.txtCustomerPrice.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txtCustomerPrice.SelectedText = "";
            this.txtCustomerPrice.SelectionStart = 0;
            this.txtCustomerPrice.Size = new System.Drawing.Size(79, 39);
            this.txtCustomerPrice.Style = "WhiteAccentColorImportantText";
            this.txtCustomerPrice.TabIndex = 2;
            this.txtCustomerPrice.UseSelectable = true;
            // 
            // metroLabel3
            // 
            this.metroLabel3.Border = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.metroLabel3.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel3.Icon = null;
            this.metroLabel3.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel3.Location = new System.Drawing.Point(1, 40);
            this.metroLabel3.Name = "metroLabel3";
            this.metroLabel3.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.metroLabel3.Size = new System.Drawing.Size(200, 40);
            this.metroLabel3.Style = "SubheadAccentColor";
            this.metroLabel3.TabIndex = 15;
            this.metroLabel3.Text = "会员折扣";
            this.metroLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // metroLabel1
            // 
            this.metroLabel1.Border = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.metroLabel1.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel1.Icon = null;
            this.metroLabel1.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel1.Location = new System.Drawing.Point(1, 0);
            this.metroLabel1.Name = "metroLabel1";
            this.metroLabel1.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.metroLabel1.Size = new System.Drawing.Size(400, 40);
            this.metroLabel1.Style = "SubheadAccentColor";
            this.metroLabel1.TabIndex = 14;
            this.metroLabel1.Text = "供货商";
            this.metroLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // metroLabel7
            // 
            this.metroLabel7.Border = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.metroLabel7.Controls.Add(this.btnExpand);
            this.metroLabel7.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel7.Icon = null;
            this.metroLabel7.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel7.Location = new System.Drawing.Point(1, 240);
            this.metroLabel7.Name = "metroLabel7";
            this.metroLabel7.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.metroLabel7.Size = new System.Drawing.Size(400, 40);
            this.metroLabel7.Style = "WhiteAccentColor";
            this.metroLabel7.TabIndex = 12;
            this.metroLabel7.Text = "拓展信息(非必填)";
            this.metroLabel7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnExpand
            // 
            this.btnExpand.Border = new System.Windows.Forms.Padding(0);
            this.btnExpand.EnableSelectable = true;
            this.btnExpand.FullImage = null;
            this.btnExpand.Icon = null;
            this.btnExpand.IconAlign = null;
            this.btnExpand.IconRectangle = new System.Drawing.Rectangle(0, 0, 48, 24);
            this.btnExpand.Location = new System.Drawing.Point(340, 8);
            this.btnExpand.Name = "btnExpand";
            this.btnExpand.Radius = -1;
            this.btnExpand.Size = new System.Drawing.Size(48, 24);
            this.btnExpand.TabIndex = 19;
            this.btnExpand.Text = "metroButton2";
            this.btnExpand.UseSelectable = true;
            // 
            // btnCreateBarCode
            // 
            this.btnCreateBarCode.Border = new System.Windows.Forms.Padding(0);
            this.btnCreateBarCode.EnableSelectable = true;
            this.btnCreateBarCode.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnCreateBarCode.FullImage = null;
            this.btnCreateBarCode.Icon = null;
            this.btnCreateBarCode.IconAlign = null;
            this.btnCreateBarCode.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.btnCreateBarCode.Location = new System.Drawing.Point(340, 8);
            this.btnCreateBarCode.Name = "btnCreateBarCode";
            this.btnCreateBarCode.Radius = 0;
            this.btnCreateBarCode.Size = new System.Drawing.Size(50, 24);
            this.btnCreateBarCode.Style = "Menu";
            this.btnCreateBarCode.TabIndex = 0;
            this.btnCreateBarCode.Text = "生成";
            this.btnCreateBarCode.UseSelectable = true;
            // 
            // labProductBuyPrice
            // 
            this.labProductBuyPrice.Border = new System.Windows.Forms.Padding(1, 0, 0, 1);
            this.labProductBuyPrice.Controls.Add(this.txtProductBuyPrice);
            this.labProductBuyPrice.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labProductBuyPrice.Icon = null;
            this.labProductBuyPrice.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.labProductBuyPrice.Location = new System.Drawing.Point(200, 160);
            this.labProductBuyPrice.Name = "labProductBuyPrice";
            this.labProductBuyPrice.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.labProductBuyPrice.Size = new System.Drawing.Size(200, 40);
            this.labProductBuyPrice.Style = "SubheadAccentColor";
            this.labProductBuyPrice.TabIndex = 99;
            this.labProductBuyPrice.Text = "进货价                              元";
            this.labProductBuyPrice.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtProductBuyPrice
            // 
            this.txtProductBuyPrice.AutoSelectAllText = true;
            this.txtProductBuyPrice.Border = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.txtProductBuyPrice.Font = new System.Drawing.Font("微软雅黑", 12F);
            this.txtProductBuyPrice.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.txtProductBuyPrice.IsNumberValidation = true;
            this.txtProductBuyPrice.Lines = new string[0];
            this.txtProductBuyPrice.Location = new System.Drawing.Point(90, 0);
            this.txtProductBuyPrice.MaxLength = 8;
            this.txtProductBuyPrice.Name = "txtProductBuyPrice";
            this.txtProductBuyPrice.Padding = new System.Windows.Forms.Padding(12, 10, 0, 0);
            this.txtProductBuyPrice.PasswordChar = '\0';
            this.txtProductBuyPrice.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txtProductBuyPrice.SelectedText = "";
            this.txtProductBuyPrice.SelectionStart = 0;
            this.txtProductBuyPrice.Size = new System.Drawing.Size(79, 39);
            this.txtProductBuyPrice.Style = "WhiteAccentColorImportantText";
            this.txtProductBuyPrice.TabIndex = 5;
            this.txtProductBuyPrice.UseSelectable = true;
            // 
            // labStock
            // 
            this.labStock.Border = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.labStock.Controls.Add(this.txtStock);
            this.labStock.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labStock.Icon = null;
            this.labStock.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.labStock.Location = new System.Drawing.Point(1, 200);
            this.labStock.Name = "labStock";
            this.labStock.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.labStock.Size = new System.Drawing.Size(400, 40);
            this.labStock.Style = "SubheadAccentColor";
            this.labStock.TabIndex = 99;
            this.labStock.Text = "库存";
            this.labStock.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtStock
            // 
            this.txtStock.AutoSelectAllText = true;
            this.txtStock.Border = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.txtStock.Font = new System.Drawing.Font("微软雅黑", 12F);
            this.txtStock.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.txtStock.IsNumberValidation = true;
            this.txtStock.Lines = new string[0];
            this.txtStock.Location = new System.Drawing.Point(90, 0);
            this.txtStock.MaxLength = 8;
            this.txtStock.Name = "txtStock";
            this.txtStock.Padding = new System.Windows.Forms.Padding(12, 10, 0, 0);
            this.txtStock.PasswordChar = '\0';
            this.txtStock.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txtStock.SelectedText = "";
            this.txtStock.SelectionStart = 0;
            this.txtStock.Size = new System.Drawing.Size(310, 39);
            this.txtStock.Style = "WhiteAccentColorImportantText";
            this.txtStock.TabIndex = 4;
            this.txtStock.UseSelectable = true;
            // 
            // labProductSellPrice
            // 
            this.labProductSellPrice.Border = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.labProductSellPrice.Controls.Add(this.txtProductSellPrice);
            this.labProductSellPrice.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labProductSellPrice.Icon = null;
            this.labProductSellPrice.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.labProductSellPrice.Location = new System.Drawing.Point(1, 160);
            this.labProductSellPrice.Name = "labProductSellPrice";
            this.labProductSellPrice.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.labProductSellPrice.Size = new System.Drawing.Size(200, 40);
            this.labProductSellPrice.Style = "SubheadAccentColor";
            this.labProductSellPrice.TabIndex = 99;
            this.labProductSellPrice.Text = "销售价                              元";
            this.labProductSellPrice.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtProductSellPrice
            // 
            this.txtProductSellPrice.AutoSelectAllText = true;
            this.txtProductSellPrice.Border = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.txtProductSellPrice.Font = new System.Drawing.Font("微软雅黑", 12F);
            this.txtProductSellPrice.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.txtProductSellPrice.IsNumberValidation = true;
            this.txtProductSellPrice.Lines = new string[0];
            this.txtProductSellPrice.Location = new System.Drawing.Point(90, 0);
            this.txtProductSellPrice.MaxLength = 8;
            this.txtProductSellPrice.Name = "txtProductSellPrice";
            this.txtProductSellPrice.Padding = new System.Windows.Forms.Padding(12, 10, 0, 0);
            this.txtProductSellPrice.PasswordChar = '\0';
            this.txtProductSellPrice.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txtProductSellPrice.SelectedText = "";
            this.txtProductSellPrice.SelectionStart = 0;
            this.txtProductSellPrice.Size = new System.Drawing.Size(79, 39);
            this.txtProductSellPrice.Style = "WhiteAccentColorImportantText";
            this.txtProductSellPrice.TabIndex = 6;
            this.txtProductSellPrice.UseSelectable = true;
            // 
            // labAttribute4
            // 
            this.labAttribute4.Border = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.labAttribute4.Controls.Add(this.txtAttribute4);
            this.labAttribute4.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labAttribute4.Icon = null;
            this.labAttribute4.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.labAttribute4.Location = new System.Drawing.Point(1, 120);
            this.labAttribute4.Name = "labAttribute4";
            this.labAttribute4.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.labAttribute4.Size = new System.Drawing.Size(400, 40);
            this.labAttribute4.Style = "SubheadAccentColor";
            this.labAttribute4.TabIndex = 99;
            this.labAttribute4.Text = "商品货号";
            this.labAttribute4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtAttribute4
            // 
            this.txtAttribute4.AutoSelectAllText = true;
            this.txtAttribute4.Border = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.txtAttribute4.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtAttribute4.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.txtAttribute4.IsNumberValidation = true;
            this.txtAttribute4.Lines = new string[0];
            this.txtAttribute4.Location = new System.Drawing.Point(90, 0);
            this.txtAttribute4.MaxLength = 32;
            this.txtAttribute4.Name = "txtAttribute4";
            this.txtAttribute4.Padding = new System.Windows.Forms.Padding(12, 10, 0, 0);
            this.txtAttribute4.PasswordChar = '\0';
            this.txtAttribute4.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txtAttribute4.SelectedText = "";
            this.txtAttribute4.SelectionStart = 0;
            this.txtAttribute4.Size = new System.Drawing.Size(310, 39);
            this.txtAttribute4.Style = "WhiteAccentColorImportantText";
            this.txtAttribute4.TabIndex = 7;
            this.txtAttribute4.UseSelectable = true;
            // 
            // labProductCategory
            // 
            this.labProductCategory.Border = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.labProductCategory.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labProductCategory.Icon = null;
            this.labProductCategory.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.labProductCategory.Location = new System.Drawing.Point(1, 80);
            this.labProductCategory.Name = "labProductCategory";
            this.labProductCategory.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.labProductCategory.Size = new System.Drawing.Size(400, 40);
            this.labProductCategory.Style = "SubheadAccentColor";
            this.labProductCategory.TabIndex = 99;
            this.labProductCategory.Text = "所属分类";
            this.labProductCategory.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labProductName
            // 
            this.labProductName.Border = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.labProductName.Controls.Add(this.txtProductName);
            this.labProductName.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labProductName.Icon = null;
            this.labProductName.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.labProductName.Location = new System.Drawing.Point(1, 40);
            this.labProductName.Name = "labProductName";
            this.labProductName.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.labProductName.Size = new System.Drawing.Size(400, 40);
            this.labProductName.Style = "SubheadAccentColor";
            this.labProductName.TabIndex = 99;
            this.labProductName.Text = "商品名称";
            this.labProductName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtProductName
            // 
            this.txtProductName.AutoSelectAllText = true;
            this.txtProductName.Border = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.txtProductName.Font = new System.Drawing.Font("微软雅黑", 12F);
            this.txtProductName.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.txtProductName.IsNumberValidation = true;
            this.txtProductName.Lines = new string[0];
            this.txtProductName.Location = new System.Drawing.Point(90, 0);
            this.txtProductName.MaxLength = 100;
            this.txtProductName.Name = "txtProductName";
            this.txtProductName.Padding = new System.Windows.Forms.Padding(12, 10, 0, 0);
            this.txtProductName.PasswordChar = '\0';
            this.txtProductName.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txtProductName.SelectedText = "";
            this.txtProductName.SelectionStart = 0;
            this.txtProductName.Size = new System.Drawing.Size(310, 39);
            this.txtProductName.Style = "WhiteAccentColorImportantText";
            this.txtProductName.TabIndex = 9;
            this.txtProductName.UseSelectable = true;
            // 
            // labBarCode
            // 
            this.labBarCode.Border = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.labBarCode.Controls.Add(this.txtBarCode);
            this.labBarCode.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labBarCode.Icon = null;
            this.labBarCode.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.labBarCode.Location = new System.Drawing.Point(1, 0);
            this.labBarCode.Name = "labBarCode";
            this.labBarCode.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.labBarCode.Size = new System.Drawing.Size(400, 40);
            this.labBarCode.Style = "SubheadAccentColor";
            this.labBarCode.TabIndex = 99;
            this.labBarCode.Text = "商品条码";
            this.labBarCode.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtBarCode
            // 
            this.txtBarCode.AutoSelectAllText = true;
            this.txtBarCode.Border = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.txtBarCode.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtBarCode.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.txtBarCode.IsNumberValidation = true;
            this.txtBarCode.Lines = new string[0];
            this.txtBarCode.Location = new System.Drawing.Point(90, 0);
            this.txtBarCode.MaxLength = 32;
            this.txtBarCode.Name = "txtBarCode";
            this.txtBarCode.Padding = new System.Windows.Forms.Padding(12, 10, 0, 0);
            this.txtBarCode.PasswordChar = '\0';
            this.txtBarCode.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txtBarCode.SelectedText = "";
            this.txtBarCode.SelectionStart = 0;
            this.txtBarCode.Size = new System.Drawing.Size(310, 39);
            this.txtBarCode.Style = "WhiteAccentColorImportantText";
            this.txtBarCode.TabIndex = 10;
            this.txtBarCode.UseSelectable = true;
            // 
            // OrdinaryProductView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.metroPanel2);
            this.Controls.Add(this.metroPanel1);
            this.Name = "OrdinaryProductView";
            this.Size = new System.Drawing.Size(1366, 708);
            this.Style = "WhiteAccentColor";
            this.metroPanel1.ResumeLayout(false);
            this.metroPanel2.ResumeLayout(false);
            this.metroPanel2.PerformLayout();
            this.pnlExpand.ResumeLayout(false);
            this.metroLabel5.ResumeLayout(false);
            this.metroLabel5.PerformLayout();
            this.metroLabel4.ResumeLayout(false);
            this.metroLabel4.PerformLayout();
            this.labCustomerPrice.ResumeLayout(false);
            this.labCustomerPrice.PerformLayout();
            this.metroLabel7.ResumeLayout(false);
            this.metroLabel7.PerformLayout();
            this.labProductBuyPrice.ResumeLayout(false);
            this.labProductBuyPrice.PerformLayout();
            this.labStock.ResumeLayout(false);
            this.labStock.PerformLayout();
            this.labProductSellPrice.ResumeLayout(false);
            this.labProductSellPrice.PerformLayout();
            this.labAttribute4.ResumeLayout(false);
            this.labAttribute4.PerformLayout();
            this.labProductName.ResumeLayout(false);
            this.labProductName.PerformLayout();
            this.labBarCode.ResumeLayout(false);
            this.labBarCode.PerformLayout();
            this.ResumeLayout(false);

        }
        
        #endregion

        private FenreLor.Controls.MetroPanel metroPanel1;
        private FenreLor.Controls.MetroButton btnConfirm;
        private FenreLor.Controls.MetroButton btnCancel;
        private FenreLor.Controls.MetroPanel metroPanel2;
        private FenreLor.Controls.MetroLabel labBarCode;
        private FenreLor.Controls.MetroTextBox txtBarCode;
        private FenreLor.Controls.MetroLabel labProductName;
        private FenreLor.Controls.MetroTextBox txtProductName;
        private FenreLor.Controls.MetroLabel labStock;
        private FenreLor.Controls.MetroTextBox txtStock;
        private FenreLor.Controls.MetroLabel labProductSellPrice;
        private FenreLor.Controls.MetroTextBox txtProductSellPrice;
        private FenreLor.Controls.MetroLabel labAttribute4;
        private FenreLor.Controls.MetroTextBox txtAttribute4;
        private FenreLor.Controls.MetroLabel labProductCategory;
        private FenreLor.Controls.MetroLabel labProductBuyPrice;
        private FenreLor.Controls.MetroTextBox txtProductBuyPrice;        
        private FenreLor.Controls.MetroButton btnCreateBarCode;
        private FenreLor.Controls.MetroLabel metroLabel7;
        private FenreLor.Controls.MetroPanel pnlExpand;
        private FenreLor.Controls.MetroLabel labCustomerPrice;
        private FenreLor.Controls.MetroTextBox txtCustomerPrice;
        private FenreLor.Controls.MetroLabel metroLabel3;
        private FenreLor.Controls.MetroLabel metroLabel1;
        private FenreLor.Controls.MetroLabel metroLabel4;
        private FenreLor.Controls.MetroLabel metroLabel5;
        private FenreLor.Controls.MetroTextBox txtProductRemark;
        private FenreLor.Controls.MetroButton btnIsCustomerPrice;
        private FenreLor.Controls.MetroButton btnExpand;
        private FenreLor.Controls.MetroLabel metroLabel6;
        private FenreLor.Controls.MetroLabel metroLabel2;
        private FenreLor.Controls.MetroLabel metroLabel13;
        private FenreLor.Controls.MetroButton btnSupply;
        private FenreLor.Controls.MetroButton btnCategory;
    }
}
