namespace PosTouch.Views.ChildViews.WebView {
    partial class PeltaLinWebViewWithoutFormStyle {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.pContent = new FenreLor.Controls.MetroPanel();
            this.btnDevTool = new FenreLor.Controls.MetroButton();
            this.pContent.SuspendLayout();
            this.SuspendLayout();
            // 
            // pContent
            // 
            this.pContent.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pContent.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.pContent.Border = new System.Windows.Forms.Padding(0);
            this.pContent.Controls.Add(this.btnDevTool);
            this.pContent.Location = new System.Drawing.Point(0, 0);
            this.pContent.Name = "pContent";
            this.pContent.Size = new System.Drawing.Size(1024, 768);
            this.pContent.Style = "WhiteAccentColor";
            this.pContent.TabIndex = 14;
            this.pContent.UseSelectable = true;
            // 
            // btnDevTool
            // 
            this.btnDevTool.Border = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.btnDevTool.EnableSelectable = true;
            this.btnDevTool.FullImage = null;
            this.btnDevTool.Icon = null;
            this.btnDevTool.IconAlign = null;
            this.btnDevTool.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.btnDevTool.Location = new System.Drawing.Point(426, 3);
            this.btnDevTool.Name = "btnDevTool";
            this.btnDevTool.Radius = -1;
            this.btnDevTool.Size = new System.Drawing.Size(120, 30);
            this.btnDevTool.Style = "WhiteAccentColor";
            this.btnDevTool.TabIndex = 0;
            this.btnDevTool.Text = "dev tool";
            this.btnDevTool.UseSelectable = true;
            this.btnDevTool.Visible = false;
            this.btnDevTool.Click += new System.EventHandler(this.btnDevTool_Click);
            // 
            // PeltaLinWebViewWithoutFormStyle
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.pContent);
            this.HeaderHeight = 0;
            this.HeaderStyle = "PrimaryHue";
            this.Name = "PeltaLinWebViewWithoutFormStyle";
            this.Size = new System.Drawing.Size(1024, 768);
            this.pContent.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private FenreLor.Controls.MetroPanel pContent;
        private FenreLor.Controls.MetroButton btnDevTool;
    }
}
