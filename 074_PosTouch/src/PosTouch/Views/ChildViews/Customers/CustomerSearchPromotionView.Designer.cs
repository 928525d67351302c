namespace PosTouch.Views.ChildViews.Customers
{
    partial class CustomerSearchPromotionView
    {
        private System.Windows.Forms.PictureBox pbBanner;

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
            this.pbBanner = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pbBanner)).BeginInit();
            this.SuspendLayout();
            // 
            // pbBanner
            // 
            this.pbBanner.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pbBanner.Location = new System.Drawing.Point(20, 21);
            this.pbBanner.Name = "pbBanner";
            this.pbBanner.Size = new System.Drawing.Size(302, 140);
            this.pbBanner.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbBanner.TabIndex = 2;
            this.pbBanner.TabStop = false;
            // 
            // CustomerSearchPromotionView
            // 
            this.BackColor = System.Drawing.Color.FromArgb(245, 245, 245);
            this.Border = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.Controls.Add(this.pbBanner);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "CustomerSearchPromotionView";
            this.Size = new System.Drawing.Size(342, 306);
            this.Style = "ProductPackageView";
            ((System.ComponentModel.ISupportInitialize)(this.pbBanner)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
