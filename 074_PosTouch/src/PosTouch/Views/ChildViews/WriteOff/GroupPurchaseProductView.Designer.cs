namespace PosTouch.Views.ChildViews.WriteOff
{
    partial class GroupPurchaseProductView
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
            this.metroPanel1 = new FenreLor.Controls.MetroPanel();
            this.pContent = new FenreLor.Controls.MetroFlowLayoutPanel();
            this.lblQuantity = new FenreLor.Controls.MetroLabel();
            this.metroLabel2 = new FenreLor.Controls.MetroLabel();
            this.lblName = new FenreLor.Controls.MetroLabel();
            this.metroPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // metroPanel1
            // 
            this.metroPanel1.AutoSize = true;
            this.metroPanel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.metroPanel1.Border = new System.Windows.Forms.Padding(0);
            this.metroPanel1.Controls.Add(this.pContent);
            this.metroPanel1.Controls.Add(this.lblQuantity);
            this.metroPanel1.Controls.Add(this.metroLabel2);
            this.metroPanel1.Controls.Add(this.lblName);
            this.metroPanel1.Location = new System.Drawing.Point(0, 0);
            this.metroPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.metroPanel1.Name = "metroPanel1";
            this.metroPanel1.Size = new System.Drawing.Size(400, 168);
            this.metroPanel1.Style = "WhiteAccentColor";
            this.metroPanel1.TabIndex = 20;
            this.metroPanel1.UseSelectable = true;
            // 
            // pContent
            // 
            this.pContent.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.pContent.Border = new System.Windows.Forms.Padding(0);
            this.pContent.BorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.pContent.EnableSelectable = true;
            this.pContent.HorizontalScrollbarBarColor = false;
            this.pContent.HorizontalScrollbarHighlightOnWheel = false;
            this.pContent.HorizontalScrollbarSize = 25;
            this.pContent.Location = new System.Drawing.Point(0, 58);
            this.pContent.Margin = new System.Windows.Forms.Padding(0);
            this.pContent.Name = "pContent";
            this.pContent.Padding = new System.Windows.Forms.Padding(16, 0, 0, 0);
            this.pContent.Size = new System.Drawing.Size(400, 100);
            this.pContent.Style = "WhiteAccentColor";
            this.pContent.TabIndex = 24;
            this.pContent.UseSelectable = true;
            this.pContent.VerticalScrollbarBarColor = false;
            this.pContent.VerticalScrollbarHighlightOnWheel = false;
            this.pContent.VerticalScrollbarSize = 25;
            // 
            // lblQuantity
            // 
            this.lblQuantity.AutoSize = true;
            this.lblQuantity.Border = new System.Windows.Forms.Padding(0);
            this.lblQuantity.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblQuantity.Icon = null;
            this.lblQuantity.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblQuantity.Location = new System.Drawing.Point(350, 20);
            this.lblQuantity.Name = "lblQuantity";
            this.lblQuantity.Size = new System.Drawing.Size(36, 21);
            this.lblQuantity.Style = "WhiteAccentColor";
            this.lblQuantity.TabIndex = 23;
            this.lblQuantity.Text = "9999";
            // 
            // metroLabel2
            // 
            this.metroLabel2.AutoSize = true;
            this.metroLabel2.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel2.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel2.Icon = null;
            this.metroLabel2.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel2.Location = new System.Drawing.Point(332, 20);
            this.metroLabel2.Name = "metroLabel2";
            this.metroLabel2.Size = new System.Drawing.Size(7, 20);
            this.metroLabel2.Style = "WhiteAccentColor";
            this.metroLabel2.TabIndex = 22;
            this.metroLabel2.Text = "x";
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Border = new System.Windows.Forms.Padding(0);
            this.lblName.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblName.Icon = null;
            this.lblName.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblName.Location = new System.Drawing.Point(15, 18);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(64, 21);
            this.lblName.Style = "WhiteAccentColor";
            this.lblName.TabIndex = 20;
            this.lblName.Text = "商品名称";
            // 
            // GroupPurchaseProductView
            // 
            this.AutoSize = true;
            this.Border = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.Controls.Add(this.metroPanel1);
            this.Name = "GroupPurchaseProductView";
            this.Size = new System.Drawing.Size(400, 168);
            this.Style = "SubheadAccentColor2";
            this.metroPanel1.ResumeLayout(false);
            this.metroPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        #endregion

        private FenreLor.Controls.MetroPanel metroPanel1;
        private FenreLor.Controls.MetroLabel lblQuantity;
        private FenreLor.Controls.MetroLabel metroLabel2;
        private FenreLor.Controls.MetroLabel lblName;
        private FenreLor.Controls.MetroFlowLayoutPanel pContent;
    }
}
