namespace PosTouch.Views.ChildViews.WriteOff
{
    partial class GroupPurchaseRemarkView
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
            this.lblRemark = new FenreLor.Controls.MetroLabel();
            this.metroLabel1 = new FenreLor.Controls.MetroLabel();
            this.SuspendLayout();
            // 
            // lblRemark
            // 
            this.lblRemark.AutoSize = true;
            this.lblRemark.Border = new System.Windows.Forms.Padding(0);
            this.lblRemark.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblRemark.Icon = null;
            this.lblRemark.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblRemark.Location = new System.Drawing.Point(82, 15);
            this.lblRemark.Margin = new System.Windows.Forms.Padding(3, 0, 3, 14);
            this.lblRemark.Name = "lblRemark";
            this.lblRemark.Size = new System.Drawing.Size(160, 21);
            this.lblRemark.Style = "WhiteAccentColor";
            this.lblRemark.TabIndex = 17;
            this.lblRemark.Text = "这里是简短的备注内容";
            this.lblRemark.WrapToLine = true;
            // 
            // metroLabel1
            // 
            this.metroLabel1.AutoSize = true;
            this.metroLabel1.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel1.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel1.Icon = null;
            this.metroLabel1.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel1.Location = new System.Drawing.Point(18, 16);
            this.metroLabel1.Name = "metroLabel1";
            this.metroLabel1.Size = new System.Drawing.Size(28, 20);
            this.metroLabel1.Style = "WhiteAccentColor";
            this.metroLabel1.TabIndex = 16;
            this.metroLabel1.Text = "备注";
            // 
            // GroupPurchaseRemarkView
            // 
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.Border = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.Controls.Add(this.lblRemark);
            this.Controls.Add(this.metroLabel1);
            this.Name = "GroupPurchaseRemarkView";
            this.Size = new System.Drawing.Size(403, 50);
            this.Style = "WhiteAccentColor";
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        #endregion

        private FenreLor.Controls.MetroLabel lblRemark;
        private FenreLor.Controls.MetroLabel metroLabel1;
    }
}
