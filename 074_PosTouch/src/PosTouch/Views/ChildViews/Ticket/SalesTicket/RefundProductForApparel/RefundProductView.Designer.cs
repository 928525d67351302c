namespace PosTouch.Views.ChildViews.Ticket.SalesTicket.RefundProductForApparel
{
    partial class RefundProductView
    {
        private FenreLor.Controls.MetroScrollablePanel pContent;
        private FenreLor.Controls.MetroPanel metroPanel1;
        private FenreLor.Controls.MetroLabel metroLabel8;
        private FenreLor.Controls.MetroLabel metroLabel7;
        private FenreLor.Controls.MetroLabel metroLabel6;
        private FenreLor.Controls.MetroLabel metroLabel5;
        private FenreLor.Controls.MetroLabel metroLabel4;
        private FenreLor.Controls.MetroLabel metroLabel1;
        private FenreLor.Controls.MetroLabel metroLabel2;
        private FenreLor.Controls.MetroLabel metroLabel3;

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
            this.pContent = new FenreLor.Controls.MetroScrollablePanel();
            this.metroPanel1 = new FenreLor.Controls.MetroPanel();
            this.metroLabel2 = new FenreLor.Controls.MetroLabel();
            this.metroLabel3 = new FenreLor.Controls.MetroLabel();
            this.metroLabel8 = new FenreLor.Controls.MetroLabel();
            this.metroLabel7 = new FenreLor.Controls.MetroLabel();
            this.metroLabel6 = new FenreLor.Controls.MetroLabel();
            this.metroLabel5 = new FenreLor.Controls.MetroLabel();
            this.metroLabel4 = new FenreLor.Controls.MetroLabel();
            this.metroLabel1 = new FenreLor.Controls.MetroLabel();
            this.metroPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pContent
            // 
            this.pContent.AutoScrollbar = true;
            this.pContent.BackColor = System.Drawing.Color.White;
            this.pContent.Border = new System.Windows.Forms.Padding(0);
            this.pContent.HorizontalScrollbar = false;
            this.pContent.HorizontalScrollbarSize = 10;
            this.pContent.Location = new System.Drawing.Point(0, 40);
            this.pContent.Name = "pContent";
            this.pContent.ScrollbarStyle = "ScrollBar";
            this.pContent.Size = new System.Drawing.Size(1024, 608);
            this.pContent.TabIndex = 0;
            this.pContent.UseSelectable = true;
            this.pContent.VerticalScrollbar = true;
            this.pContent.VerticalScrollbarSize = 10;
            // 
            // metroPanel1
            // 
            this.metroPanel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.metroPanel1.Border = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.metroPanel1.Controls.Add(this.metroLabel8);
            this.metroPanel1.Controls.Add(this.metroLabel3);
            this.metroPanel1.Controls.Add(this.metroLabel2);
            this.metroPanel1.Controls.Add(this.metroLabel1);
            this.metroPanel1.Controls.Add(this.metroLabel7);
            this.metroPanel1.Controls.Add(this.metroLabel6);
            this.metroPanel1.Controls.Add(this.metroLabel5);
            this.metroPanel1.Controls.Add(this.metroLabel4);
            this.metroPanel1.Location = new System.Drawing.Point(0, 0);
            this.metroPanel1.Name = "metroPanel1";
            this.metroPanel1.Size = new System.Drawing.Size(1024, 40);
            this.metroPanel1.Style = "WhiteAccentColor";
            this.metroPanel1.TabIndex = 2;
            // 
            // metroLabel7
            // 
            this.metroLabel7.AutoSize = true;
            this.metroLabel7.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel7.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.metroLabel7.Icon = null;
            this.metroLabel7.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel7.Location = new System.Drawing.Point(820, 9);
            this.metroLabel7.Name = "metroLabel7";
            this.metroLabel7.Size = new System.Drawing.Size(64, 21);
            this.metroLabel7.Style = "WhiteAccentColorSubtext";
            this.metroLabel7.TabIndex = 7;
            this.metroLabel7.Text = "退货数量";
            // 
            // metroLabel6
            // 
            this.metroLabel6.AutoSize = true;
            this.metroLabel6.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel6.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.metroLabel6.Icon = null;
            this.metroLabel6.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel6.Location = new System.Drawing.Point(740, 9);
            this.metroLabel6.Name = "metroLabel6";
            this.metroLabel6.Size = new System.Drawing.Size(32, 21);
            this.metroLabel6.Style = "WhiteAccentColorSubtext";
            this.metroLabel6.TabIndex = 6;
            this.metroLabel6.Text = "数量";
            // 
            // metroLabel5
            // 
            this.metroLabel5.AutoSize = true;
            this.metroLabel5.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel5.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.metroLabel5.Icon = null;
            this.metroLabel5.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel5.Location = new System.Drawing.Point(580, 9);
            this.metroLabel5.Name = "metroLabel5";
            this.metroLabel5.Size = new System.Drawing.Size(32, 21);
            this.metroLabel5.Style = "WhiteAccentColorSubtext";
            this.metroLabel5.TabIndex = 5;
            this.metroLabel5.Text = "单价";
            // 
            // metroLabel4
            // 
            this.metroLabel4.AutoSize = true;
            this.metroLabel4.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel4.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.metroLabel4.Icon = null;
            this.metroLabel4.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel4.Location = new System.Drawing.Point(20, 9);
            this.metroLabel4.Name = "metroLabel4";
            this.metroLabel4.Size = new System.Drawing.Size(64, 21);
            this.metroLabel4.Style = "WhiteAccentColorSubtext";
            this.metroLabel4.TabIndex = 2;
            this.metroLabel4.Text = "商品名称";
            // 
            // metroLabel1
            // 
            this.metroLabel1.AutoSize = true;
            this.metroLabel1.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel1.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.metroLabel1.Icon = null;
            this.metroLabel1.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel1.Location = new System.Drawing.Point(660, 10);
            this.metroLabel1.Name = "metroLabel1";
            this.metroLabel1.Size = new System.Drawing.Size(48, 21);
            this.metroLabel1.Style = "WhiteAccentColorSubtext";
            this.metroLabel1.TabIndex = 8;
            this.metroLabel1.Text = "折后价";
            // 
            // metroLabel2
            // 
            this.metroLabel2.AutoSize = true;
            this.metroLabel2.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel2.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.metroLabel2.Icon = null;
            this.metroLabel2.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel2.Location = new System.Drawing.Point(380, 10);
            this.metroLabel2.Name = "metroLabel2";
            this.metroLabel2.Size = new System.Drawing.Size(32, 21);
            this.metroLabel2.Style = "WhiteAccentColorSubtext";
            this.metroLabel2.TabIndex = 9;
            this.metroLabel2.Text = PeltaLin.Domain.Objects.PosClientContext.ProductColorTitle;
            // 
            // metroLabel3
            // 
            this.metroLabel3.AutoSize = true;
            this.metroLabel3.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel3.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.metroLabel3.Icon = null;
            this.metroLabel3.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel3.Location = new System.Drawing.Point(480, 10);
            this.metroLabel3.Name = "metroLabel3";
            this.metroLabel3.Size = new System.Drawing.Size(32, 21);
            this.metroLabel3.Style = "WhiteAccentColorSubtext";
            this.metroLabel3.TabIndex = 10;
            this.metroLabel3.Text = PeltaLin.Domain.Objects.PosClientContext.ProductSizeTitle;
            // 
            // metroLabel8
            // 
            this.metroLabel8.AutoSize = true;
            this.metroLabel8.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel8.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.metroLabel8.Icon = null;
            this.metroLabel8.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel8.Location = new System.Drawing.Point(280, 10);
            this.metroLabel8.Name = "metroLabel8";
            this.metroLabel8.Size = new System.Drawing.Size(48, 21);
            this.metroLabel8.Style = "WhiteAccentColorSubtext";
            this.metroLabel8.TabIndex = 11;
            this.metroLabel8.Text = "溯源码";
            // 
            // RefundProductView
            // 
            this.Controls.Add(this.metroPanel1);
            this.Controls.Add(this.pContent);
            this.Name = "RefundProductView";
            this.Size = new System.Drawing.Size(1024, 648);
            this.Style = "WhiteAccentColor";
            this.metroPanel1.ResumeLayout(false);
            this.metroPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
