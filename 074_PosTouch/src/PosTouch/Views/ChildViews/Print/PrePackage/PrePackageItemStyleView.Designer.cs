namespace PosTouch.Views.ChildViews.Print.PrePackage
{
    partial class PrePackageItemStyleView
    {
        private FenreLor.Controls.MetroLabel lblCaption;
        private FenreLor.Controls.MetroButton btnSure;
        private FenreLor.Controls.MetroPanel metroPanel2;
        private FenreLor.Controls.MetroButton btnClose;
        private FenreLor.Controls.MetroTextBox txtTagHeight;
        private FenreLor.Controls.MetroTextBox txtTagWidth;
        private FenreLor.Controls.MetroLabel metroLabel1;
        private FenreLor.Controls.MetroLabel lblSize;
        private FenreLor.Controls.MetroTextBox txtContent;
        private FenreLor.Controls.MetroTextBox txtFontSize;
        private FenreLor.Controls.MetroLabel lblFontSize;
        private FenreLor.Controls.MetroCheckBox cbBold;

        private System.ComponentModel.IContainer components = null;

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
            this.lblCaption = new FenreLor.Controls.MetroLabel();
            this.btnSure = new FenreLor.Controls.MetroButton();
            this.metroPanel2 = new FenreLor.Controls.MetroPanel();
            this.btnClose = new FenreLor.Controls.MetroButton();
            this.txtTagWidth = new FenreLor.Controls.MetroTextBox();
            this.txtTagHeight = new FenreLor.Controls.MetroTextBox();
            this.lblSize = new FenreLor.Controls.MetroLabel();
            this.metroLabel1 = new FenreLor.Controls.MetroLabel();
            this.lblFontSize = new FenreLor.Controls.MetroLabel();
            this.txtFontSize = new FenreLor.Controls.MetroTextBox();
            this.txtContent = new FenreLor.Controls.MetroTextBox();
            this.cbBold = new FenreLor.Controls.MetroCheckBox();
            this.metroPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblCaption
            // 
            this.lblCaption.Border = new System.Windows.Forms.Padding(0);
            this.lblCaption.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblCaption.Icon = null;
            this.lblCaption.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblCaption.Location = new System.Drawing.Point(3, 8);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new System.Drawing.Size(217, 23);
            this.lblCaption.Style = "PrimaryHue";
            this.lblCaption.TabIndex = 8;
            this.lblCaption.Text = "● 预包装标签属性样式编辑";
            this.lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnSure
            // 
            this.btnSure.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSure.Border = new System.Windows.Forms.Padding(0);
            this.btnSure.EnableSelectable = true;
            this.btnSure.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnSure.FullImage = null;
            this.btnSure.Icon = null;
            this.btnSure.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.btnSure.Location = new System.Drawing.Point(248, 358);
            this.btnSure.Name = "btnSure";
            this.btnSure.Radius = -1;
            this.btnSure.Size = new System.Drawing.Size(100, 40);
            this.btnSure.Style = "PrimaryHue";
            this.btnSure.TabIndex = 10;
            this.btnSure.Text = "确定";
            this.btnSure.UseSelectable = true;
            // 
            // metroPanel2
            // 
            this.metroPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.metroPanel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.metroPanel2.Border = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.metroPanel2.Controls.Add(this.cbBold);
            this.metroPanel2.Controls.Add(this.txtContent);
            this.metroPanel2.Controls.Add(this.txtFontSize);
            this.metroPanel2.Controls.Add(this.lblFontSize);
            this.metroPanel2.Controls.Add(this.metroLabel1);
            this.metroPanel2.Controls.Add(this.lblSize);
            this.metroPanel2.Controls.Add(this.txtTagHeight);
            this.metroPanel2.Controls.Add(this.txtTagWidth);
            this.metroPanel2.UseSelectable = true;
            this.metroPanel2.Location = new System.Drawing.Point(0, 40);
            this.metroPanel2.Name = "metroPanel2";
            this.metroPanel2.Size = new System.Drawing.Size(360, 310);
            this.metroPanel2.Style = "WhiteAccentColor";
            this.metroPanel2.TabIndex = 14;
            this.metroPanel2.UseSelectable = true;
            // 
            // btnClose
            // 
            this.btnClose.Border = new System.Windows.Forms.Padding(0);
            this.btnClose.EnableSelectable = true;
            this.btnClose.FullImage = null;
            this.btnClose.Icon = null;
            this.btnClose.IconRectangle = new System.Drawing.Rectangle(12, 12, 12, 12);
            this.btnClose.Location = new System.Drawing.Point(323, 0);
            this.btnClose.Name = "btnClose";
            this.btnClose.Radius = -1;
            this.btnClose.Size = new System.Drawing.Size(36, 36);
            this.btnClose.Style = "PrimaryHue";
            this.btnClose.TabIndex = 15;
            this.btnClose.UseSelectable = true;
            // 
            // txtTagWidth
            // 
            this.txtTagWidth.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.txtTagWidth.Border = new System.Windows.Forms.Padding(1);
            this.txtTagWidth.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtTagWidth.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.txtTagWidth.Lines = new string[] {
        "1111"};
            this.txtTagWidth.Location = new System.Drawing.Point(181, 21);
            this.txtTagWidth.Margin = new System.Windows.Forms.Padding(0);
            this.txtTagWidth.MaxLength = 32767;
            this.txtTagWidth.Name = "txtTagWidth";
            this.txtTagWidth.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.txtTagWidth.PasswordChar = '\0';
            this.txtTagWidth.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txtTagWidth.SelectedText = "";
            this.txtTagWidth.Size = new System.Drawing.Size(62, 30);
            this.txtTagWidth.Style = "ProductOfficeEditTextBox";
            this.txtTagWidth.TabIndex = 17;
            this.txtTagWidth.Text = "1111";
            this.txtTagWidth.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtTagWidth.UseSelectable = true;
            // 
            // txtTagHeight
            // 
            this.txtTagHeight.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.txtTagHeight.Border = new System.Windows.Forms.Padding(1);
            this.txtTagHeight.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtTagHeight.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.txtTagHeight.Lines = new string[] {
        "1111"};
            this.txtTagHeight.Location = new System.Drawing.Point(270, 21);
            this.txtTagHeight.Margin = new System.Windows.Forms.Padding(0);
            this.txtTagHeight.MaxLength = 32767;
            this.txtTagHeight.Name = "txtTagHeight";
            this.txtTagHeight.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.txtTagHeight.PasswordChar = '\0';
            this.txtTagHeight.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txtTagHeight.SelectedText = "";
            this.txtTagHeight.Size = new System.Drawing.Size(62, 30);
            this.txtTagHeight.Style = "ProductOfficeEditTextBox";
            this.txtTagHeight.TabIndex = 18;
            this.txtTagHeight.Text = "1111";
            this.txtTagHeight.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtTagHeight.UseSelectable = true;
            // 
            // lblSize
            // 
            this.lblSize.Border = new System.Windows.Forms.Padding(0);
            this.lblSize.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblSize.Icon = null;
            this.lblSize.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblSize.Location = new System.Drawing.Point(21, 24);
            this.lblSize.Name = "lblSize";
            this.lblSize.Size = new System.Drawing.Size(158, 22);
            this.lblSize.Style = "WhiteAccentColor";
            this.lblSize.TabIndex = 19;
            this.lblSize.Text = "区域大小（mm）：";
            this.lblSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // metroLabel1
            // 
            this.metroLabel1.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel1.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel1.Icon = null;
            this.metroLabel1.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel1.Location = new System.Drawing.Point(247, 24);
            this.metroLabel1.Name = "metroLabel1";
            this.metroLabel1.Size = new System.Drawing.Size(22, 22);
            this.metroLabel1.Style = "WhiteAccentColor";
            this.metroLabel1.TabIndex = 20;
            this.metroLabel1.Text = "X";
            this.metroLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblFontSize
            // 
            this.lblFontSize.Border = new System.Windows.Forms.Padding(0);
            this.lblFontSize.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblFontSize.Icon = null;
            this.lblFontSize.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblFontSize.Location = new System.Drawing.Point(21, 75);
            this.lblFontSize.Name = "lblFontSize";
            this.lblFontSize.Size = new System.Drawing.Size(59, 22);
            this.lblFontSize.Style = "WhiteAccentColor";
            this.lblFontSize.TabIndex = 21;
            this.lblFontSize.Text = "字号：";
            this.lblFontSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtFontSize
            // 
            this.txtFontSize.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.txtFontSize.Border = new System.Windows.Forms.Padding(1);
            this.txtFontSize.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtFontSize.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.txtFontSize.Lines = new string[] {
        "1111"};
            this.txtFontSize.Location = new System.Drawing.Point(83, 73);
            this.txtFontSize.Margin = new System.Windows.Forms.Padding(0);
            this.txtFontSize.MaxLength = 32767;
            this.txtFontSize.Name = "txtFontSize";
            this.txtFontSize.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.txtFontSize.PasswordChar = '\0';
            this.txtFontSize.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txtFontSize.SelectedText = "";
            this.txtFontSize.Size = new System.Drawing.Size(62, 30);
            this.txtFontSize.Style = "ProductOfficeEditTextBox";
            this.txtFontSize.TabIndex = 22;
            this.txtFontSize.Text = "1111";
            this.txtFontSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtFontSize.UseSelectable = true;
            // 
            // txtContent
            // 
            this.txtContent.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.txtContent.Border = new System.Windows.Forms.Padding(1);
            this.txtContent.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtContent.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.txtContent.Lines = new string[0];
            this.txtContent.Location = new System.Drawing.Point(21, 121);
            this.txtContent.Margin = new System.Windows.Forms.Padding(0);
            this.txtContent.MaxLength = 32767;
            this.txtContent.Multiline = true;
            this.txtContent.Name = "txtContent";
            this.txtContent.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.txtContent.PasswordChar = '\0';
            this.txtContent.PromptText = "标签属性内容";
            this.txtContent.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txtContent.SelectedText = "";
            this.txtContent.Size = new System.Drawing.Size(327, 159);
            this.txtContent.Style = "ProductOfficeEditTextBox";
            this.txtContent.TabIndex = 23;
            this.txtContent.UseSelectable = true;
            // 
            // cbBold
            // 
            this.cbBold.BoxSize = 18;
            this.cbBold.IsChecked = false;
            this.cbBold.Location = new System.Drawing.Point(212, 72);
            this.cbBold.Name = "cbBold";
            this.cbBold.Size = new System.Drawing.Size(116, 30);
            this.cbBold.Style = "WhiteAccentColorImportantCheck";
            this.cbBold.TabIndex = 24;
            this.cbBold.Text = "文本是否加粗";
            this.cbBold.UseSelectable = true;
            // 
            // PrePackageItemStyleView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.metroPanel2);
            this.Controls.Add(this.btnSure);
            this.Controls.Add(this.lblCaption);
            this.HeaderHeight = 40;
            this.HeaderStyle = "PrimaryHue";
            this.Name = "PrePackageItemStyleView";
            this.Size = new System.Drawing.Size(360, 406);
            this.Style = "SubheadAccentColor2";
            this.metroPanel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
