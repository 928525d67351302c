namespace PosTouch.Views.ChildViews.SytemSettings
{
    partial class SettingItemButtonView
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.lblTitle = new FenreLor.Controls.MetroLabel();
            this.btnContent = new FenreLor.Controls.MetroButton();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Border = new System.Windows.Forms.Padding(0);
            this.lblTitle.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.lblTitle.Icon = null;
            this.lblTitle.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblTitle.Location = new System.Drawing.Point(19, 22);
            this.lblTitle.Margin = new System.Windows.Forms.Padding(0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(80, 21);
            this.lblTitle.Style = "WhiteAccentColor";
            this.lblTitle.TabIndex = 2;
            this.lblTitle.Text = "系统设置项";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitle.WrapToLine = true;
            // 
            // btnContent
            // 
            this.btnContent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnContent.Border = new System.Windows.Forms.Padding(1);
            this.btnContent.EnableSelectable = true;
            this.btnContent.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnContent.FullImage = null;
            this.btnContent.Icon = null;
            this.btnContent.IconAlign = null;
            this.btnContent.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.btnContent.Location = new System.Drawing.Point(497, 16);
            this.btnContent.Margin = new System.Windows.Forms.Padding(10, 5, 10, 5);
            this.btnContent.Name = "btnContent";
            this.btnContent.Radius = -1;
            this.btnContent.Size = new System.Drawing.Size(189, 32);
            this.btnContent.Style = "WhiteAccentColorImportantText";
            this.btnContent.TabIndex = 3;
            this.btnContent.Text = "确定";
            this.btnContent.UseSelectable = true;
            // 
            // SettingItemButtonView
            // 
            this.Border = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.Controls.Add(this.btnContent);
            this.Controls.Add(this.lblTitle);
            this.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.Name = "SettingItemButtonView";
            this.Padding = new System.Windows.Forms.Padding(1);
            this.Size = new System.Drawing.Size(707, 64);
            this.Style = "WhiteAccentColorImportantText";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private FenreLor.Controls.MetroLabel lblTitle;
        private FenreLor.Controls.MetroButton btnContent;
    }
}
