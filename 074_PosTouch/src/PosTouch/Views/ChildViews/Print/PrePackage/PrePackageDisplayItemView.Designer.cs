namespace PosTouch.Views.ChildViews.Print.PrePackage
{
    partial class PrePackageDisplayItemView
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

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PrePackageDisplayItemView
            // 
            this.Border = new System.Windows.Forms.Padding(1);
            this.BorderStyle = System.Windows.Forms.ButtonBorderStyle.Dotted;
            this.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "PrePackageDisplayItemView";
            this.Size = new System.Drawing.Size(284, 80);
            this.Style = "WhiteAccentColor";
            this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.PrePackageDisplayItemView_MouseDoubleClick);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PrePackageDisplayItemView_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PrePackageDisplayItemView_MouseMove);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
