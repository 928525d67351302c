namespace PosTouch.Views.ChildViews.SytemSettings
{
    partial class SettingItemTextView
    {
        private FenreLor.Controls.MetroLabel lblTitle;
        private FenreLor.Controls.MetroLabel lblValue;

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
            this.lblTitle = new FenreLor.Controls.MetroLabel();
            this.lblValue = new FenreLor.Controls.MetroLabel();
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
            // lblValue
            // 
            this.lblValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.lblValue.Border = new System.Windows.Forms.Padding(0);
            this.lblValue.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.lblValue.Icon = null;
            this.lblValue.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblValue.Location = new System.Drawing.Point(418, 22);
            this.lblValue.Margin = new System.Windows.Forms.Padding(0);
            this.lblValue.Name = "lblValue";
            this.lblValue.Size = new System.Drawing.Size(270, 21);
            this.lblValue.Style = "WhiteAccentColor";
            this.lblValue.TabIndex = 3;
            this.lblValue.Text = "系统设置项";
            this.lblValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblValue.WrapToLine = true;
            // 
            // SettingItemTextView
            // 
            this.Border = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.Controls.Add(this.lblValue);
            this.Controls.Add(this.lblTitle);
            this.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.Name = "SettingItemTextView";
            this.Padding = new System.Windows.Forms.Padding(1);
            this.Size = new System.Drawing.Size(707, 64);
            this.Style = "WhiteAccentColorImportantText";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
