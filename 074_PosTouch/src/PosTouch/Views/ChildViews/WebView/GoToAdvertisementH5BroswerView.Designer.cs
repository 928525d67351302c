using FenreLor.Controls;
namespace PosTouch.Views.ChildViews.WebView
{
    partial class GoToAdvertisementH5BroswerView
    {
        #region Regions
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
        #endregion

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTitle = new FenreLor.Controls.MetroLabel();
            this.pContent = new FenreLor.Controls.MetroPanel();
            this.btnMinSize = new FenreLor.Controls.MetroButton();
            this.btnMaxSize = new FenreLor.Controls.MetroButton();
            this.btnClose = new FenreLor.Controls.MetroButton();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top)));
            this.lblTitle.Border = new System.Windows.Forms.Padding(0);
            this.lblTitle.Font = new System.Drawing.Font("微软雅黑", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblTitle.Icon = null;
            this.lblTitle.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblTitle.Location = new System.Drawing.Point(362, 18);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(300, 24);
            this.lblTitle.Style = "PrimaryHue";
            this.lblTitle.TabIndex = 13;
            this.lblTitle.Text = "正在加载...";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblTitle.Click += new System.EventHandler(this.lblTitle_Click);
            // 
            // pContent
            // 
            this.pContent.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pContent.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.pContent.Border = new System.Windows.Forms.Padding(0);
            this.pContent.Location = new System.Drawing.Point(0, 60);
            this.pContent.Name = "pContent";
            this.pContent.Size = new System.Drawing.Size(1024, 708);
            this.pContent.Style = "WhiteAccentColor";
            this.pContent.TabIndex = 14;
            this.pContent.UseSelectable = true;
            // 
            // btnMinSize
            // 
            this.btnMinSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMinSize.Border = new System.Windows.Forms.Padding(0);
            this.btnMinSize.EnableSelectable = true;
            this.btnMinSize.FullImage = null;
            this.btnMinSize.Icon = null;
            this.btnMinSize.IconAlign = null;
            this.btnMinSize.IconRectangle = new System.Drawing.Rectangle(20, 20, 20, 20);
            this.btnMinSize.Location = new System.Drawing.Point(904, 0);
            this.btnMinSize.Name = "btnMinSize";
            this.btnMinSize.Radius = -1;
            this.btnMinSize.Size = new System.Drawing.Size(40, 40);
            this.btnMinSize.Style = "PrimaryHue";
            this.btnMinSize.TabIndex = 15;
            this.btnMinSize.UseSelectable = true;
            // 
            // btnMaxSize
            // 
            this.btnMaxSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMaxSize.Border = new System.Windows.Forms.Padding(0);
            this.btnMaxSize.EnableSelectable = true;
            this.btnMaxSize.FullImage = null;
            this.btnMaxSize.Icon = null;
            this.btnMaxSize.IconAlign = null;
            this.btnMaxSize.IconRectangle = new System.Drawing.Rectangle(20, 20, 20, 20);
            this.btnMaxSize.Location = new System.Drawing.Point(944, 0);
            this.btnMaxSize.Name = "btnMaxSize";
            this.btnMaxSize.Radius = -1;
            this.btnMaxSize.Size = new System.Drawing.Size(40, 40);
            this.btnMaxSize.Style = "PrimaryHue";
            this.btnMaxSize.TabIndex = 16;
            this.btnMaxSize.UseSelectable = true;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Border = new System.Windows.Forms.Padding(0);
            this.btnClose.EnableSelectable = true;
            this.btnClose.FullImage = null;
            this.btnClose.Icon = null;
            this.btnClose.IconAlign = null;
            this.btnClose.IconRectangle = new System.Drawing.Rectangle(20, 20, 20, 20);
            this.btnClose.Location = new System.Drawing.Point(984, 0);
            this.btnClose.Name = "btnClose";
            this.btnClose.Radius = -1;
            this.btnClose.Size = new System.Drawing.Size(40, 40);
            this.btnClose.Style = "PrimaryHue";
            this.btnClose.TabIndex = 17;
            this.btnClose.UseSelectable = true;
            // 
            // SelectProductRequestTemplateBroswerView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnMaxSize);
            this.Controls.Add(this.btnMinSize);
            this.Controls.Add(this.pContent);
            this.Controls.Add(this.lblTitle);
            this.HeaderStyle = "PrimaryHue";
            this.Name = "SelectProductRequestTemplateBroswerView";
            this.Size = new System.Drawing.Size(1024, 768);
            this.ResumeLayout(false);

        }

        #endregion
        /// <summary>
        /// 标题
        /// </summary>
        private FenreLor.Controls.MetroLabel lblTitle;
        /// <summary>
        /// 内容
        /// </summary>
        private FenreLor.Controls.MetroPanel pContent;
        /// <summary>
        /// 最小化
        /// </summary>
        private MetroButton btnMinSize;
        /// <summary>
        /// 最大化
        /// </summary>
        private MetroButton btnMaxSize;
        /// <summary>
        /// 关闭
        /// </summary>
        private MetroButton btnClose;
    }
}
