namespace PeltaLin.Setting
{
    partial class SettingForm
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingForm));
            this.label1 = new System.Windows.Forms.Label();
            this.lblHttpPort = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lblHttpStatus = new System.Windows.Forms.Label();
            this.btnStartHttp = new System.Windows.Forms.Button();
            this.btnHttpSetting = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.comboAppType = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btnUninstallService = new System.Windows.Forms.Button();
            this.btnStartService = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.lblServiceStatus = new System.Windows.Forms.Label();
            this.notifyMain = new System.Windows.Forms.NotifyIcon(this.components);
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(37, 51);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(97, 15);
            this.label1.TabIndex = 0;
            this.label1.Text = "服务器端口：";
            // 
            // lblHttpPort
            // 
            this.lblHttpPort.AutoSize = true;
            this.lblHttpPort.Location = new System.Drawing.Point(148, 51);
            this.lblHttpPort.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHttpPort.Name = "lblHttpPort";
            this.lblHttpPort.Size = new System.Drawing.Size(39, 15);
            this.lblHttpPort.TabIndex = 1;
            this.lblHttpPort.Text = "8090";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(280, 51);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(97, 15);
            this.label2.TabIndex = 2;
            this.label2.Text = "服务器状态：";
            // 
            // lblHttpStatus
            // 
            this.lblHttpStatus.AutoSize = true;
            this.lblHttpStatus.ForeColor = System.Drawing.Color.Red;
            this.lblHttpStatus.Location = new System.Drawing.Point(391, 51);
            this.lblHttpStatus.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHttpStatus.Name = "lblHttpStatus";
            this.lblHttpStatus.Size = new System.Drawing.Size(52, 15);
            this.lblHttpStatus.TabIndex = 3;
            this.lblHttpStatus.Text = "已停止";
            // 
            // btnStartHttp
            // 
            this.btnStartHttp.Location = new System.Drawing.Point(371, 99);
            this.btnStartHttp.Margin = new System.Windows.Forms.Padding(4);
            this.btnStartHttp.Name = "btnStartHttp";
            this.btnStartHttp.Size = new System.Drawing.Size(100, 29);
            this.btnStartHttp.TabIndex = 25;
            this.btnStartHttp.Text = "启动(&S)";
            this.btnStartHttp.UseVisualStyleBackColor = true;
            this.btnStartHttp.Click += new System.EventHandler(this.btnStartHttp_Click);
            // 
            // btnHttpSetting
            // 
            this.btnHttpSetting.Location = new System.Drawing.Point(240, 99);
            this.btnHttpSetting.Margin = new System.Windows.Forms.Padding(4);
            this.btnHttpSetting.Name = "btnHttpSetting";
            this.btnHttpSetting.Size = new System.Drawing.Size(100, 29);
            this.btnHttpSetting.TabIndex = 20;
            this.btnHttpSetting.Text = "设置(&P)";
            this.btnHttpSetting.UseVisualStyleBackColor = true;
            this.btnHttpSetting.Click += new System.EventHandler(this.btnHttpSetting_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnHttpSetting);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.lblHttpPort);
            this.groupBox1.Controls.Add(this.btnStartHttp);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.lblHttpStatus);
            this.groupBox1.Location = new System.Drawing.Point(32, 214);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox1.Size = new System.Drawing.Size(509, 164);
            this.groupBox1.TabIndex = 21;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "HTTP状态";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.comboAppType);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.btnUninstallService);
            this.groupBox2.Controls.Add(this.btnStartService);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.lblServiceStatus);
            this.groupBox2.Location = new System.Drawing.Point(32, 29);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox2.Size = new System.Drawing.Size(509, 159);
            this.groupBox2.TabIndex = 22;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "服务状态";
            // 
            // comboAppType
            // 
            this.comboAppType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboAppType.FormattingEnabled = true;
            this.comboAppType.Items.AddRange(new object[] {
            "服务",
            "桌面应用"});
            this.comboAppType.Location = new System.Drawing.Point(126, 45);
            this.comboAppType.Name = "comboAppType";
            this.comboAppType.Size = new System.Drawing.Size(105, 23);
            this.comboAppType.TabIndex = 17;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(37, 48);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(82, 15);
            this.label3.TabIndex = 16;
            this.label3.Text = "启动方式：";
            // 
            // btnUninstallService
            // 
            this.btnUninstallService.Location = new System.Drawing.Point(240, 98);
            this.btnUninstallService.Margin = new System.Windows.Forms.Padding(4);
            this.btnUninstallService.Name = "btnUninstallService";
            this.btnUninstallService.Size = new System.Drawing.Size(100, 29);
            this.btnUninstallService.TabIndex = 10;
            this.btnUninstallService.Text = "卸载(&U)";
            this.btnUninstallService.UseVisualStyleBackColor = true;
            this.btnUninstallService.Click += new System.EventHandler(this.btnUninstallService_Click);
            // 
            // btnStartService
            // 
            this.btnStartService.Location = new System.Drawing.Point(371, 98);
            this.btnStartService.Margin = new System.Windows.Forms.Padding(4);
            this.btnStartService.Name = "btnStartService";
            this.btnStartService.Size = new System.Drawing.Size(100, 29);
            this.btnStartService.TabIndex = 15;
            this.btnStartService.Text = "启动(&T)";
            this.btnStartService.UseVisualStyleBackColor = true;
            this.btnStartService.Click += new System.EventHandler(this.btnStartService_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(280, 48);
            this.label6.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(82, 15);
            this.label6.TabIndex = 2;
            this.label6.Text = "服务状态：";
            // 
            // lblServiceStatus
            // 
            this.lblServiceStatus.AutoSize = true;
            this.lblServiceStatus.ForeColor = System.Drawing.Color.Red;
            this.lblServiceStatus.Location = new System.Drawing.Point(391, 48);
            this.lblServiceStatus.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblServiceStatus.Name = "lblServiceStatus";
            this.lblServiceStatus.Size = new System.Drawing.Size(52, 15);
            this.lblServiceStatus.TabIndex = 3;
            this.lblServiceStatus.Text = "已停止";
            // 
            // notifyMain
            // 
            this.notifyMain.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyMain.Icon")));
            this.notifyMain.Text = "Web设置";
            this.notifyMain.Visible = true;
            this.notifyMain.DoubleClick += new System.EventHandler(this.ShowMain);
            // 
            // SettingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(577, 405);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.Name = "SettingForm";
            this.Text = "设置";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblHttpPort;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblHttpStatus;
        private System.Windows.Forms.Button btnStartHttp;
        private System.Windows.Forms.Button btnHttpSetting;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button btnStartService;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label lblServiceStatus;
        private System.Windows.Forms.NotifyIcon notifyMain;
        private System.Windows.Forms.Button btnUninstallService;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox comboAppType;
    }
}
