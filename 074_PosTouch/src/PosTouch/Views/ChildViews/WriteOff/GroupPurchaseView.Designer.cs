namespace PosTouch.Views.ChildViews.WriteOff
{
    partial class GroupPurchaseView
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
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.lblCaption = new FenreLor.Controls.MetroLabel();
            this.pContent = new FenreLor.Controls.MetroScrollablePanel();
            this.btnClose = new FenreLor.Controls.MetroButton();
            this.btnWriteOff = new FenreLor.Controls.MetroButton();
            this.SuspendLayout();
            // 
            // lblCaption
            // 
            this.lblCaption.Border = new System.Windows.Forms.Padding(0);
            this.lblCaption.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblCaption.Icon = null;
            this.lblCaption.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblCaption.Location = new System.Drawing.Point(0, 15);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.lblCaption.Size = new System.Drawing.Size(217, 23);
            this.lblCaption.Style = "PrimaryHue";
            this.lblCaption.TabIndex = 8;
            this.lblCaption.Text = "团购核销";
            this.lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pContent
            // 
            this.pContent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.pContent.AutoScrollbar = true;
            this.pContent.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.pContent.Border = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.pContent.HorizontalScrollbar = false;
            this.pContent.HorizontalScrollbarSize = 10;
            this.pContent.Location = new System.Drawing.Point(0, 50);
            this.pContent.Name = "pContent";
            this.pContent.ScrollbarStyle = "ScrollBar";
            this.pContent.Size = new System.Drawing.Size(400, 370);
            this.pContent.Style = "WhiteAccentColor";
            this.pContent.TabIndex = 14;
            this.pContent.UseSelectable = true;
            this.pContent.VerticalScrollbar = true;
            this.pContent.VerticalScrollbarSize = 10;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Border = new System.Windows.Forms.Padding(0);
            this.btnClose.EnableSelectable = true;
            this.btnClose.FullImage = null;
            this.btnClose.Icon = null;
            this.btnClose.IconAlign = null;
            this.btnClose.IconRectangle = new System.Drawing.Rectangle(19, 19, 12, 12);
            this.btnClose.Location = new System.Drawing.Point(349, 0);
            this.btnClose.Name = "btnClose";
            this.btnClose.Radius = -1;
            this.btnClose.Size = new System.Drawing.Size(50, 50);
            this.btnClose.Style = "PrimaryHue";
            this.btnClose.TabIndex = 15;
            this.btnClose.UseSelectable = true;
            // 
            // btnWriteOff
            // 
            this.btnWriteOff.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnWriteOff.Border = new System.Windows.Forms.Padding(0);
            this.btnWriteOff.EnableSelectable = true;
            this.btnWriteOff.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnWriteOff.FullImage = null;
            this.btnWriteOff.Icon = null;
            this.btnWriteOff.IconAlign = null;
            this.btnWriteOff.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.btnWriteOff.Location = new System.Drawing.Point(140, 430);
            this.btnWriteOff.Name = "btnWriteOff";
            this.btnWriteOff.Radius = 2;
            this.btnWriteOff.Size = new System.Drawing.Size(120, 40);
            this.btnWriteOff.Style = "PrimaryHue";
            this.btnWriteOff.TabIndex = 16;
            this.btnWriteOff.Text = "核销";
            this.btnWriteOff.UseSelectable = true;
            // 
            // GroupPurchaseView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.btnWriteOff);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.pContent);
            this.Controls.Add(this.lblCaption);
            this.HeaderHeight = 50;
            this.HeaderStyle = "PrimaryHue";
            this.Name = "GroupPurchaseView";
            this.Size = new System.Drawing.Size(400, 480);
            this.Style = "SubheadAccentColor2";
            this.ResumeLayout(false);

        }
        private FenreLor.Controls.MetroLabel lblCaption;
        private FenreLor.Controls.MetroScrollablePanel pContent;
        private FenreLor.Controls.MetroButton btnClose;
        private FenreLor.Controls.MetroButton btnWriteOff;
        #endregion
    }
}
