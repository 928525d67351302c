namespace PeltaLin.Client
{
	partial class MainForm
	{
		private System.ComponentModel.IContainer components = null;

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.lblUrl = new System.Windows.Forms.Label();
			this.txtUrl = new System.Windows.Forms.TextBox();
			this.btnGo = new System.Windows.Forms.Button();
			this.btnOpenWebTool = new System.Windows.Forms.Button();
			this.btnRefresh = new System.Windows.Forms.Button();
			this.webContainer = new PeltaLin.Client.Controls.CefWebBrowserEx();
			this.pnlMain = new System.Windows.Forms.Panel();
			this.pnlMain.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblUrl
			// 
			this.lblUrl.AutoSize = true;
			this.lblUrl.Location = new System.Drawing.Point(17, 22);
			this.lblUrl.Name = "lblUrl";
			this.lblUrl.Size = new System.Drawing.Size(31, 15);
			this.lblUrl.TabIndex = 1;
			this.lblUrl.Text = "URL";
			// 
			// txtUrl
			// 
			this.txtUrl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
			this.txtUrl.Location = new System.Drawing.Point(69, 19);
			this.txtUrl.Name = "txtUrl";
			this.txtUrl.Size = new System.Drawing.Size(704, 25);
			this.txtUrl.TabIndex = 2;
			this.txtUrl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtUrl_KeyDown);
			// 
			// btnGo
			// 
			this.btnGo.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
			this.btnGo.Location = new System.Drawing.Point(793, 16);
			this.btnGo.Name = "btnGo";
			this.btnGo.Size = new System.Drawing.Size(75, 30);
			this.btnGo.TabIndex = 3;
			this.btnGo.Text = "跳转";
			this.btnGo.UseVisualStyleBackColor = true;
			this.btnGo.Click += new System.EventHandler(this.btnGo_Click);
			// 
			// btnOpenWebTool
			// 
			this.btnOpenWebTool.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
			this.btnOpenWebTool.Location = new System.Drawing.Point(978, 16);
			this.btnOpenWebTool.Name = "btnOpenWebTool";
			this.btnOpenWebTool.Size = new System.Drawing.Size(75, 30);
			this.btnOpenWebTool.TabIndex = 6;
			this.btnOpenWebTool.Text = "WebTool";
			this.btnOpenWebTool.UseVisualStyleBackColor = true;
			this.btnOpenWebTool.Click += new System.EventHandler(this.btnOpenWebTool_Click);
			// 
			// btnRefresh
			// 
			this.btnRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
			this.btnRefresh.Location = new System.Drawing.Point(886, 16);
			this.btnRefresh.Name = "btnRefresh";
			this.btnRefresh.Size = new System.Drawing.Size(75, 30);
			this.btnRefresh.TabIndex = 5;
			this.btnRefresh.Text = "刷新";
			this.btnRefresh.UseVisualStyleBackColor = true;
			this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
			// 
			// webContainer
			// 
			this.webContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.webContainer.BrowserSettings = null;
			this.webContainer.Location = new System.Drawing.Point(4, 63);
			this.webContainer.Margin = new System.Windows.Forms.Padding(4);
			this.webContainer.Name = "webContainer";
			this.webContainer.Size = new System.Drawing.Size(1066, 609);
			this.webContainer.StartUrl = "https://wxservice-crm.demo.example/minicrm/?industry=meiye_01&crmType=2#/";
			this.webContainer.TabIndex = 0;
			this.webContainer.Text = "webContainer";
			// 
			// pnlMain
			// 
			this.pnlMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.pnlMain.Controls.Add(this.txtUrl);
			this.pnlMain.Controls.Add(this.webContainer);
			this.pnlMain.Controls.Add(this.lblUrl);
			this.pnlMain.Controls.Add(this.btnOpenWebTool);
			this.pnlMain.Controls.Add(this.btnRefresh);
			this.pnlMain.Controls.Add(this.btnGo);
			this.pnlMain.Location = new System.Drawing.Point(-4, 0);
			this.pnlMain.Name = "pnlMain";
			this.pnlMain.Size = new System.Drawing.Size(1074, 672);
			this.pnlMain.TabIndex = 7;
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1067, 670);
			this.Controls.Add(this.pnlMain);
			this.DoubleBuffered = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.Margin = new System.Windows.Forms.Padding(4);
			this.Name = "MainForm";
			this.Text = "示例收银台";
			this.pnlMain.ResumeLayout(false);
			this.pnlMain.PerformLayout();
			this.ResumeLayout(false);
		}

		private PeltaLin.Client.Controls.CefWebBrowserEx webContainer;
		private System.Windows.Forms.Label lblUrl;
		private System.Windows.Forms.TextBox txtUrl;
		private System.Windows.Forms.Button btnGo;
		private System.Windows.Forms.Button btnOpenWebTool;
		private System.Windows.Forms.Button btnRefresh;
		private System.Windows.Forms.Panel pnlMain;
	}
}
