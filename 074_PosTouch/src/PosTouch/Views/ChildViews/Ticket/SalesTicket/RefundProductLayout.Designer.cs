namespace PosTouch.Views.ChildViews.Ticket.SalesTicket
{
    partial class RefundProductLayout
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
            this.labTitle = new FenreLor.Controls.MetroLabel();
            this.p = new FenreLor.Controls.MetroPanel();
            this.btnKeyboard = new FenreLor.Controls.MetroButton();
            this.btnCancel = new FenreLor.Controls.MetroButton();
            this.btnConfirm = new FenreLor.Controls.MetroButton();
            this.pContent = new FenreLor.Controls.MetroPanel();
            this.p.SuspendLayout();
            this.SuspendLayout();
            // 
            // labTitle
            // 
            this.labTitle.AutoSize = true;
            this.labTitle.Border = new System.Windows.Forms.Padding(0);
            this.labTitle.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labTitle.Icon = null;
            this.labTitle.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.labTitle.Location = new System.Drawing.Point(22, 19);
            this.labTitle.Name = "labTitle";
            this.labTitle.Size = new System.Drawing.Size(115, 21);
            this.labTitle.Style = "PrimaryHue";
            this.labTitle.TabIndex = 1;
            this.labTitle.Text = "单据号:1234156";
            // 
            // p
            // 
            this.p.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.p.Border = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.p.Controls.Add(this.btnKeyboard);
            this.p.Controls.Add(this.btnCancel);
            this.p.Controls.Add(this.btnConfirm);
            this.p.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.p.Location = new System.Drawing.Point(0, 708);
            this.p.Name = "p";
            this.p.Size = new System.Drawing.Size(1024, 60);
            this.p.Style = "WhiteAccentColor";
            this.p.TabIndex = 4;
            this.p.UseSelectable = true;
            // 
            // btnKeyboard
            // 
            this.btnKeyboard.Border = new System.Windows.Forms.Padding(0);
            this.btnKeyboard.EnableSelectable = true;
            this.btnKeyboard.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnKeyboard.FullImage = null;
            this.btnKeyboard.Icon = null;
            this.btnKeyboard.IconAlign = null;
            this.btnKeyboard.IconRectangle = new System.Drawing.Rectangle(22, 18, 16, 16);
            this.btnKeyboard.Location = new System.Drawing.Point(20, 7);
            this.btnKeyboard.Name = "btnKeyboard";
            this.btnKeyboard.Padding = new System.Windows.Forms.Padding(48, 14, 0, 0);
            this.btnKeyboard.Radius = -1;
            this.btnKeyboard.Size = new System.Drawing.Size(300, 47);
            this.btnKeyboard.Style = "CustomerHeardInformationView.Title";
            this.btnKeyboard.TabIndex = 8;
            this.btnKeyboard.Text = "是否弹出数字输入框";
            this.btnKeyboard.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.btnKeyboard.UseSelectable = true;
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
            this.btnCancel.Location = new System.Drawing.Point(744, 10);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Radius = -1;
            this.btnCancel.Size = new System.Drawing.Size(120, 40);
            this.btnCancel.Style = "AdditionalAccentColor";
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseSelectable = true;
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
            this.btnConfirm.Location = new System.Drawing.Point(882, 10);
            this.btnConfirm.Name = "btnConfirm";
            this.btnConfirm.Radius = -1;
            this.btnConfirm.Size = new System.Drawing.Size(120, 40);
            this.btnConfirm.Style = "PrimaryHue";
            this.btnConfirm.TabIndex = 6;
            this.btnConfirm.Text = "确认退货";
            this.btnConfirm.UseSelectable = true;
            // 
            // pContent
            // 
            this.pContent.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pContent.AutoSize = true;
            this.pContent.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.pContent.Border = new System.Windows.Forms.Padding(0);
            this.pContent.Location = new System.Drawing.Point(0, 60);
            this.pContent.Name = "pContent";
            this.pContent.Size = new System.Drawing.Size(1024, 648);
            this.pContent.Style = "WhiteAccentColor";
            this.pContent.TabIndex = 8;
            this.pContent.UseSelectable = true;
            // 
            // RefundProductLayout
            // 
            this.Controls.Add(this.pContent);
            this.Controls.Add(this.p);
            this.Controls.Add(this.labTitle);
            this.Name = "RefundProductLayout";
            this.Size = new System.Drawing.Size(1024, 768);
            this.Style = "PrimaryHue";
            this.p.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private FenreLor.Controls.MetroLabel labTitle;
        private FenreLor.Controls.MetroPanel p;
        private FenreLor.Controls.MetroButton btnConfirm;
        private FenreLor.Controls.MetroButton btnCancel;
        private FenreLor.Controls.MetroButton btnKeyboard;
        private FenreLor.Controls.MetroPanel pContent;
    }
}
