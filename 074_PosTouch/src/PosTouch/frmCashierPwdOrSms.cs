/*
 * Shows a modal member check that lets the cashier confirm a customer either by the member
 * password or by a one-time SMS code, and reports the outcome through DialogResult. The
 * constructor flags decide which tabs the load handler shows, and _isCheckPwd, set by the tab
 * handlers, decides which branch the confirm handler runs. Both modes share one text box, which
 * can be typed into, filled by the on-screen keypad, or filled from an optional password-keyboard
 * device that a background thread polls. Sending a code stores a fresh SMS ID that the later check
 * call must reuse, and a second thread runs a 60-step countdown on the send button. Every close
 * path goes through the private Close overload, which stops both threads and cancels the device
 * before closing.
 */
using PeltaLin;
using System;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using System.Drawing;
using System.Windows.Forms;
using PosBar;
using System.Collections.Generic;
using PeltaLin.PluginManage;
using System.Threading;
using System.Linq;
using PosTouch.Properties;
using PeltaLin.POSExternalDeviceServiceFramework.PasswordKeyboardDevices;

namespace PosTouch
{
    #region [会员验证窗体]
    public class frmCashierPwdOrSms : ThemeForm.InnerForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region [直接输入密码的键盘设备]
        /// <summary>
        /// 直接输入密码的键盘设备
        /// </summary>
        IPasswordKeyboardDevice _pwdKeyboardDeivce = null;
        /// <summary>
        /// 直接输入密码的键盘线程
        /// </summary>
        private Thread _pwdKeyboardDeivceThread = null;
        #endregion

        #region [发送验证码按钮线程]
        /// <summary>
        /// Runs the send-button countdown; it is created only after a code is sent successfully,
        /// and Close aborts it if the form closes early.
        /// </summary>
        private Thread _pbtnSendSmsRefreshThread = null;
        #endregion

        #region [委托类 ]
        /// <summary>
        /// Signature ThreadFunction uses to call itself back on the UI thread with the current
        /// countdown value.
        /// </summary>
        private delegate void RefreshUI(int count);
        #endregion

        #region [变量]
        /// <summary>
        /// 是否是校验密码，如果为false为校验短信验证码
        /// </summary>
        private bool _isCheckPwd = false;
        /// <summary>
        /// 是否显示密码按钮
        /// </summary>
        private bool _isShowPwd = false;
        /// <summary>
        /// 是否显示发送按钮按钮
        /// </summary>
        private bool _isShowSendSms = false;
        /// <summary>
        /// 当前是否允许使用【发送验证码】操作
        /// </summary>
        private bool _isEnabledButton = false;
        /// <summary>
        /// 会员消费短信唯一ID，调用发送短信接口时，会记录消费短信唯一ID，修改密码短信唯一ID
        /// </summary>
        private long _consumeSmsUid = 0;
        #endregion

        #region [属性]
        /// <summary>
        /// Customer being verified; its UId is passed to the SMS service, its Password is compared
        /// directly in password mode, and its Tel is masked in the prompt.
        /// </summary>
        private Customer _currentCustomer { get; set; }
        #endregion

        #region [构造函数]
        /// <summary>
        /// isShowPwd and isShowSendSms pick which tabs appear when the form loads; customer must
        /// carry Tel, because the load handler reads Tel.Length without a null check.
        /// </summary>
        public frmCashierPwdOrSms(bool isShowPwd, bool isShowSendSms, Customer customer)
        {
            this._isShowPwd = isShowPwd;
            this._isShowSendSms = isShowSendSms;
            // Password mode is the default whenever the password tab is shown; if only SMS is
            // shown, the flag stays false and confirm uses the code path.
            this._isCheckPwd = this._isShowPwd;
            this._currentCustomer = customer;

            // The designer controls must exist before UpdateLocalize overwrites their fonts and
            // texts.
            InitializeComponent();
            UpdateLocalize();
        }
        #endregion

        #region [update local language]

        /// <summary>
        /// Replaces the designer's fixed texts and font family with localized ones; sizes and
        /// styles repeat the designer values, so only the strings change.
        /// </summary>
        void UpdateLocalize()
        {
            //会员登录短信验证码按钮
            this.pBtnSendSms.Font = new Font("宋体".Localize(), 16F, FontStyle.Bold, GraphicsUnit.Pixel);
            this.pBtnSendSms.Text = "发送验证码".Localize();
            //输入短信验证码框
            this.ukEdit.Font = new Font("宋体".Localize(), 32F, FontStyle.Bold, GraphicsUnit.Pixel);
            //请输入短信验证码
            this.lbRemind.Font = new Font("宋体".Localize(), 20F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.lbRemind.Text = "请输入短信验证码".Localize();
            //短信验证码页签
            this.pBtnSms.Font = new Font("宋体".Localize(), 16F, FontStyle.Bold, GraphicsUnit.Pixel);
            this.pBtnSms.Text = "验证码".Localize();
            //密码页签
            this.pBtnPassword.Font = new Font("宋体".Localize(), 16F, FontStyle.Bold, GraphicsUnit.Pixel);
            this.pBtnPassword.Text = "密码".Localize();
            //确认按钮
            this.pbtnSure.Font = new Font("宋体".Localize(), 16F, FontStyle.Bold, GraphicsUnit.Pixel);
            this.pbtnSure.Text = "确认".Localize();
            //会员提示
            this.lblTitle.Font = new Font("宋体".Localize(), 16F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.lblTitle.Text = "● 会员验证".Localize();
            //退出界面
            this.pXClose.Font = new Font("宋体".Localize(), 12F, FontStyle.Bold, GraphicsUnit.Pixel);
            //输入会员密码
            this.txtCustomerPwd.Font = new Font("宋体".Localize(), 32F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.txtCustomerPwd.WaterText = "请输入会员密码".Localize();
            //界面上其他文本结束
            this.Text = "会员验证".Localize();
        }

        #endregion

        #region [事件处理]
        /// <summary>
        /// 切换为密码校验页签
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pBtnPassword_Click(object sender, EventArgs e)
        {
            // From here on, confirm compares the input with the customer's stored password instead
            // of calling the SMS check.
            this._isCheckPwd = true;
            //点击状态
            this.pBtnPassword.ForeColor = Color.FromArgb(36, 36, 36);
            this.pBtnPassword.BackColor = Color.White;
            this.pBtnPassword.Bordered = true;
            //未点击状态
            if (this.pBtnSms.Visible == true)
            {
                // The other tab is restyled only when visible, because the load handler hides it
                // when a single mode is allowed.
                this.pBtnSms.ForeColor = Color.FromArgb(150, 150, 150);
                this.pBtnSms.BackColor = Color.Transparent;
                this.pBtnSms.Bordered = false;
            }
            //不显示发送按钮
            this.pBtnSendSms.Visible = false;

            //设置提示内容
            this.lbRemind.Location = new Point(195, 60);
            //设置输入框相关属性
            this.txtCustomerPwd.WaterText = "请输入会员密码".Localize();
            // Clearing the box keeps a half-typed code from being checked as a password after a
            // tab switch.
            this.txtCustomerPwd.Text = String.Empty;
            // Masks the input while a password is being entered; the SMS tab clears this with '\0'
            // so codes are shown in plain text.
            this.txtCustomerPwd.PasswordChar = '☺';
            //光标获得焦点
            this.txtCustomerPwd.Focus();
        }
        /// <summary>
        /// 切换为短信校验页签
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pBtnSms_Click(object sender, EventArgs e)
        {
            // From here on, confirm sends the input to the service as an SMS code together with
            // the stored SMS ID.
            this._isCheckPwd = false;
            //点击状态
            this.pBtnSms.ForeColor = Color.FromArgb(36, 36, 36);
            this.pBtnSms.BackColor = Color.White;
            this.pBtnSms.Bordered = true;
            //未点击状态
            if (this.pBtnPassword.Visible == true)
            {
                this.pBtnPassword.ForeColor = Color.FromArgb(150, 150, 150);
                this.pBtnPassword.BackColor = Color.Transparent;
                this.pBtnPassword.Bordered = false;
            }
            //显示发送按钮
            this.pBtnSendSms.Visible = true;

            //设置提示内容
            this.lbRemind.Location = new Point(104, 60);
            //设置输入框相关属性
            this.txtCustomerPwd.WaterText = "请输入短信验证码".Localize();
            this.txtCustomerPwd.Text = String.Empty;
            this.txtCustomerPwd.PasswordChar = '\0';
            //光标获得焦点
            this.txtCustomerPwd.Focus();
        }
        /// <summary>
        /// 显示隐藏数字键盘
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pbtnShowKeyboard_Click(object sender, EventArgs e)
        {
            // Toggles the on-screen keypad and resizes the form to match: 560x544 with the keypad,
            // 560x260 without it.
            if (this.ukEdit.Visible)
            {
                this.ukEdit.Visible = false;
                this.Size = new Size(560, 260);
                this.pbtnShowKeyboard.BackColor = Color.FromArgb(0, 153, 203);
            }
            else
            {
                this.ukEdit.Visible = true;
                this.Size = new Size(560, 544);
                this.pbtnShowKeyboard.BackColor = Color.FromArgb(0, 153, 253);
            }
        }
        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="dialogResult"></param>
        private void Close(DialogResult dialogResult)
        {
            //关闭输入密码的键盘线程
            if (_pwdKeyboardDeivceThread != null)
            {
                // Both threads are stopped before the form closes, so neither loop keeps running
                // against a closed form.
                _pwdKeyboardDeivceThread.Abort();
                _pwdKeyboardDeivceThread = null;
            }
            //关闭短信验证的线程
            if (_pbtnSendSmsRefreshThread != null)
            {
                _pbtnSendSmsRefreshThread.Abort();
                _pbtnSendSmsRefreshThread = null;
            }
            //关闭支持输入密码的键盘
            if (_pwdKeyboardDeivce != null)
            {
                string message = string.Empty;
                // Releases the password device; the message it returns is not used.
                _pwdKeyboardDeivce.Cannel(out message);
            }

            // DialogResult is set first, then the parameterless Form.Close is called, which is a
            // different method from this private overload.
            this.DialogResult = dialogResult;
            this.Close();
        }
        /// <summary>
        /// 返回
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pXClose_Click(object sender, EventArgs e)
        {
            // The close box ends the check as cancelled, which is the same result Escape gives.
            this.Close(DialogResult.Cancel);
        }
        /// <summary>
        /// 发送验证码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pBtnSendSms_Click(object sender, EventArgs e)
        {
            // _isEnabledButton is true during the countdown, so clicks made before the 60 steps
            // finish are ignored.
            if (this._isEnabledButton == true)
                return;
            //获取引用
            ICustomerServices _customerServices = ObjectsContainer.GetObject<ICustomerServices>();
            //消费短信唯一ID
            this._consumeSmsUid = UIdGenerator.CreateNew();
            // The new ID is stored before the send call and is kept even if the send fails, so
            // confirm then passes its 'send first' check.
            string message;
            // The service sends the code tied to this customer and ID; on failure its message is
            // shown and the button stays clickable.
            if (_customerServices.SendConsumeSmsValidateCode(this._currentCustomer.UId, this._consumeSmsUid, out message))
            {
                AppMessageBox.Show("发送验证码成功！".Localize(), FormStartPosition.CenterScreen);
            }
            else
            {
                AppMessageBox.Show(message, FormStartPosition.CenterScreen);
                return;
            }
            //使按钮处于禁用状态
            this._isEnabledButton = true;
            // 更新按钮状态
            this.pBtnSendSms.FirstGradualColor = Color.FromArgb(237, 237, 237);
            // Greys the button out while the countdown runs; the original colors are restored when
            // the countdown thread finishes.
            this.pBtnSendSms.SecondGradualColor = Color.FromArgb(237, 237, 237);
            this.pBtnSendSms.BorderColor = Color.FromArgb(237, 237, 237);
            this.pBtnSendSms.ForeColor = Color.FromArgb(175, 175, 175);
            //初始化线程
            _pbtnSendSmsRefreshThread = new Thread(new ThreadStart(delegate
            {
                //倒计时60秒
                int count = 60;
                // Counts down 60, 59, ... 1 with one-second sleeps, so the label reads 60S first
                // and 1S last, and the button re-enables about 60 seconds after sending.
                while (count > 0)
                {
                    //界面
                    ThreadFunction(count);
                    //减少倒计时
                    count--;
                    //休眠1秒
                    Thread.Sleep(1000);
                }
                // Runs on the UI thread through Invoke because the loop runs on a background
                // thread; it restores the text, the colors and the click guard.
                this.Invoke(new System.Action(delegate
                {
                    //恢复按钮文本
                    this.pBtnSendSms.Text = "发送验证码".Localize();
                    // 更新按钮状态
                    this.pBtnSendSms.FirstGradualColor = Color.FromArgb(0, 153, 203);
                    this.pBtnSendSms.SecondGradualColor = Color.FromArgb(0, 153, 203);
                    this.pBtnSendSms.BorderColor = Color.FromArgb(0, 153, 203);
                    this.pBtnSendSms.ForeColor = Color.White;
                    //解除禁用状态
                    this._isEnabledButton = false;
                }));
            }));
            //设置线程为后台运行状态
            _pbtnSendSmsRefreshThread.IsBackground = true;
            //开始执行线程
            _pbtnSendSmsRefreshThread.Start();
        }
        /// <summary>
        /// 倒计时线程刷新按钮的函数
        /// </summary>
        /// <param name="count"></param>
        private void ThreadFunction(int count)
        {
            // When called from the countdown thread, it re-invokes itself synchronously on the UI
            // thread through the RefreshUI delegate, and that second call takes the else branch.
            if (this.pBtnSendSms.InvokeRequired)
            {
                RefreshUI _refreshUI = new RefreshUI(ThreadFunction);
                this.Invoke(_refreshUI, count);//in UI Thread Sync
            }
            else
            {
                //刷新界面
                this.pBtnSendSms.Text = string.Format("再次获取 {0}S...".Localize(), count);
                //刷新
                this.pBtnSendSms.Refresh();
            }
        }
        /// <summary>
        /// 确认操作（密码校验与短信校验）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pbtnSure_Click(object sender, EventArgs e)
        {
            // The check runs in order: empty input first, then the mode-specific test, and only a
            // pass closes the form with OK.
            if (this._isCheckPwd == true)
            {
                if (this.txtCustomerPwd.Text.Length == 0)
                {
                    AppMessageBox.Show("请输入会员密码！".Localize(), FormStartPosition.CenterScreen);
                }
                else if (this._currentCustomer?.Password != this.txtCustomerPwd.Text)
                {
                    // With a null customer the ?. comparison yields null, so any non-empty input
                    // is reported as wrong; the box is cleared for another try.
                    AppMessageBox.Show("密码输入有误，请重新输入！".Localize(), FormStartPosition.CenterScreen);
                    this.txtCustomerPwd.Text = "";
                }
                else
                {
                    this.Close(DialogResult.OK);
                }
            }
            else
            {
                //获取引用
                ICustomerServices _customerServices = ObjectsContainer.GetObject<ICustomerServices>();
                // In SMS mode, empty input is reported before the missing-send case;
                // _consumeSmsUid stays 0 until a send has been attempted.
                if (this.txtCustomerPwd.Text.Length == 0)
                {
                    AppMessageBox.Show("请输入验证码！".Localize(), FormStartPosition.CenterScreen);
                }
                else if (this._consumeSmsUid == 0)
                {
                    AppMessageBox.Show("请先发送验证码！".Localize(), FormStartPosition.CenterScreen);
                }
                else
                {
                    string message = String.Empty;
                    // The check needs the same customer UId and SMS ID used when sending; on
                    // failure the service message is shown and the input cleared.
                    if (_customerServices.CheckConsumeSmsValidateCode(this._currentCustomer.UId, this._consumeSmsUid, this.txtCustomerPwd.Text, out message) == false)
                    {
                        AppMessageBox.Show(message, FormStartPosition.CenterScreen);
                        this.txtCustomerPwd.Text = "";
                    }
                    else
                    {
                        this.Close(DialogResult.OK);
                    }
                }
            }
        }
        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmCashierPwdOrSms_Load(object sender, EventArgs e)
        {
            // Masks the middle of the number: Substring(3, Length-6) leaves 3 characters at each
            // end, so "0123456789" gives middle "3456" and shows "012****789"; numbers shorter
            // than 7 are shown in full.
            if (this._currentCustomer.Tel.Length >= 7)
            {
                String content = this._currentCustomer.Tel.Substring(3, this._currentCustomer.Tel.Length - 6);
                // Replace swaps every occurrence of the middle text, which for a normal number is
                // just the middle span.
                content = this._currentCustomer.Tel.Replace(content, "".PadLeft(content.Length, '*'));
                this.lbRemind.Text = "手机号:".Localize() + content;
            }
            else
            {
                this.lbRemind.Text = "手机号:".Localize() + this._currentCustomer.Tel;
            }
            //两个页签都存在
            if (this._isShowPwd == true && this._isShowSendSms == true)
            {
                // Passing null sender and args works because the tab handlers use neither.
                this.pBtnPassword_Click(null, null);
            }
            //显示密码框
            if (this._isShowPwd == true && this._isShowSendSms == false)
            {
                // Moves the only remaining tab to the left position that the hidden tab leaves
                // free.
                this.pBtnPassword.Location = new Point(79, 4);
                this.pBtnSms.Visible = false;
                this.pBtnPassword_Click(null, null);
            }
            //显示验证码框
            else if (this._isShowPwd == false && this._isShowSendSms == true)
            {
                this.pBtnSms.Location = new Point(79, 4);
                this.pBtnPassword.Visible = false;
                this.pBtnSms_Click(null, null);
            }
            //显示数字键盘
            ukEdit.Visible = true;
            //设置界面大小
            this.Size = new Size(560, 544);
            //设置数字键盘的按钮样式
            pbtnShowKeyboard.BackColor = Color.FromArgb(0, 153, 253);

            #region [初始化键盘设备]
            //获取插件管理配置属性
            Dictionary<PeltaLin.PluginManage.PluginViewConfig, PeltaLin.PluginManage.IPlugin> dic = PeltaLin.PluginManage.PluginManager.Current.GetPluginConfigs(PeltaLin.PluginManage.PluginViewMode.PassWordKeyBoardDevice);
            // Device input is optional; with no plugin configured, no device or thread is created
            // and only manual entry works.
            if (dic.Count > 0)
            {
                //按插件顺序获取
                var pluginItem = dic.FirstOrDefault();
                // Uses the first configured plugin entry and resolves the device by that plugin's
                // key; a null result also skips device setup.
                _pwdKeyboardDeivce = ObjectsContainer.GetObject<IPasswordKeyboardDevice>(pluginItem.Key.Key);
                if (_pwdKeyboardDeivce != null)
                {
                    //初始化时清空
                    string errorMessage = string.Empty;
                    // Cancels any pending device state before polling starts, so stale input is
                    // not read as a password.
                    _pwdKeyboardDeivce.Cannel(out errorMessage);
                    //关闭密码
                    if (_pwdKeyboardDeivceThread != null)
                    {
                        _pwdKeyboardDeivceThread.Abort();
                        _pwdKeyboardDeivceThread = null;
                    }
                    //开启线程
                    _pwdKeyboardDeivceThread = new Thread(new ThreadStart(delegate
                    {
                        // Every 500 ms, while the form is not disposed, tries to start the device;
                        // when Init succeeds it reads a password, posts it into the text box on
                        // the UI thread, then cancels the device to reset it.
                        while (!this.IsDisposed)
                        {
                            //休眠
                            Thread.Sleep(500);
                            string message = string.Empty;
                            //是否初始化成功
                            if (_pwdKeyboardDeivce.Init(out message))
                            {
                                string password = _pwdKeyboardDeivce.GetPassword();
                                // The text is only filled in, not submitted; the cashier still
                                // confirms with the button, Enter, or the keypad's submit key.
                                this.Invoke(new System.Action(delegate { this.txtCustomerPwd.Text = password; }));
                                _pwdKeyboardDeivce.Cannel(out message);
                            }
                        }

                    }));
                    //设置线程为后台运行状态
                    _pwdKeyboardDeivceThread.IsBackground = true;
                    //开始执行线程
                    _pwdKeyboardDeivceThread.Start();
                }
            }
            #endregion
        }
        /// <summary>
        /// 【确认按钮】提交操作，触发Enter按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ukEdit_Sure_SubmitClick(object sender, EventArgs e)
        {
            // The keypad's submit key runs the same check as the confirm button.
            this.pbtnSure_Click(null, null);
        }
        #endregion

        #region [遥控器操作]
        /// <summary>
        /// [遥控器Enter和Esc事件]
        /// </summary>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Enter confirms and Escape cancels; every other key goes to the base handling.
            switch (keyData)
            {
                case Keys.Enter:
                    //【确认按钮】提交操作，触发Enter按钮
                    this.pbtnSure_Click(null, null);
                    break;
                case Keys.Escape:
                    //【退出界面】提交操作，触发Esc按钮
                    this.Close(DialogResult.Cancel);
                    break;
                default:
                    return base.ProcessDialogKey(keyData);
            }
            // Reached only after Enter or Escape has been handled here; the method then returns
            // false instead of the base result.
            return false;
        }
        #endregion

        #region [控件]
        private System.Windows.Forms.Panel pnlBody;
        private PanelX panelX2;
        private PushButton pBtnSms;
        private PushButton pBtnPassword;
        private PushButton pbtnSure;
        private System.Windows.Forms.Label lblTitle;
        private PanelX pXClose;
        private System.Windows.Forms.Label lbRemind;
        private PushButton pbtnShowKeyboard;
        /// <summary>
        /// On-screen keypad; its submit event is wired to the confirm logic, and its visibility
        /// drives the form size.
        /// </summary>
        private ucNumericKeypad ukEdit;
        private PushButton pBtnSendSms;
        /// <summary>
        /// Single input shared by password and SMS modes; the tab handlers switch its watermark,
        /// clear its text, and switch its masking character.
        /// </summary>
        private WatermakTextBox txtCustomerPwd;
        #endregion

        #region [释放资源]
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only designer components are disposed here; the threads and the password device are
            // released in the Close overload instead.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region [初始化 Form]
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlBody = new System.Windows.Forms.Panel();
            this.pBtnSendSms = new PosBar.PushButton();
            this.ukEdit = new PosTouch.ucNumericKeypad();
            this.lbRemind = new System.Windows.Forms.Label();
            this.panelX2 = new PosBar.PanelX();
            this.pBtnSms = new PosBar.PushButton();
            this.pBtnPassword = new PosBar.PushButton();
            this.pbtnSure = new PosBar.PushButton();
            this.lblTitle = new System.Windows.Forms.Label();
            this.pXClose = new PosBar.PanelX();
            this.pbtnShowKeyboard = new PosBar.PushButton();
            this.txtCustomerPwd = new PosBar.WatermakTextBox();
            this.pnlBody.SuspendLayout();
            this.panelX2.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBody
            // 
            this.pnlBody.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlBody.BackColor = System.Drawing.Color.White;
            this.pnlBody.Controls.Add(this.txtCustomerPwd);
            this.pnlBody.Controls.Add(this.pBtnSendSms);
            this.pnlBody.Controls.Add(this.ukEdit);
            this.pnlBody.Controls.Add(this.lbRemind);
            this.pnlBody.Controls.Add(this.panelX2);
            this.pnlBody.Controls.Add(this.pbtnSure);
            this.pnlBody.Location = new System.Drawing.Point(0, 49);
            this.pnlBody.Margin = new System.Windows.Forms.Padding(4);
            this.pnlBody.Name = "pnlBody";
            this.pnlBody.Size = new System.Drawing.Size(558, 503);
            this.pnlBody.TabIndex = 12;
            // 
            // pBtnSendSms
            // 
            this.pBtnSendSms.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pBtnSendSms.BackColor = System.Drawing.Color.White;
            this.pBtnSendSms.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.pBtnSendSms.CheckText = null;
            this.pBtnSendSms.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.pBtnSendSms.Flag = ((long)(0));
            this.pBtnSendSms.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pBtnSendSms.ForeColor = System.Drawing.Color.White;
            this.pBtnSendSms.GradualAlign = PosBar.GradualMethod.TopToBottom;
            this.pBtnSendSms.HalfFaceWidth = 0;
            this.pBtnSendSms.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(196)))), ((int)(((byte)(196)))), ((int)(((byte)(196)))));
            this.pBtnSendSms.HeadLined = false;
            this.pBtnSendSms.Image = null;
            this.pBtnSendSms.IsEnableColor = true;
            this.pBtnSendSms.KeepMessage = null;
            this.pBtnSendSms.Location = new System.Drawing.Point(305, 53);
            this.pBtnSendSms.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pBtnSendSms.Name = "pBtnSendSms";
            this.pBtnSendSms.OverColor = null;
            this.pBtnSendSms.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.pBtnSendSms.Size = new System.Drawing.Size(141, 33);
            this.pBtnSendSms.TabIndex = 18;
            this.pBtnSendSms.TabStop = false;
            this.pBtnSendSms.Text = "发送验证码";
            this.pBtnSendSms.Click += new System.EventHandler(this.pBtnSendSms_Click);
            // 
            // ukEdit
            // 
            this.ukEdit.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(254)))));
            this.ukEdit.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.ukEdit.Location = new System.Drawing.Point(121, 210);
            this.ukEdit.Name = "ukEdit";
            this.ukEdit.Size = new System.Drawing.Size(312, 267);
            this.ukEdit.TabIndex = 17;
            this.ukEdit.TabStop = false;
            this.ukEdit.Sure_SubmitClick += new PosTouch.SubmitClick(this.ukEdit_Sure_SubmitClick);
            // 
            // lbRemind
            // 
            this.lbRemind.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbRemind.AutoSize = true;
            this.lbRemind.Font = new System.Drawing.Font("宋体", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbRemind.ForeColor = System.Drawing.Color.Black;
            this.lbRemind.Location = new System.Drawing.Point(193, 60);
            this.lbRemind.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbRemind.Name = "lbRemind";
            this.lbRemind.Size = new System.Drawing.Size(169, 20);
            this.lbRemind.TabIndex = 14;
            this.lbRemind.Text = "请输入短信验证码";
            // 
            // panelX2
            // 
            this.panelX2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
            this.panelX2.BaseColor = System.Drawing.SystemColors.Control;
            this.panelX2.BorderBottom = 1F;
            this.panelX2.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.panelX2.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.panelX2.BorderLeft = 1F;
            this.panelX2.BorderRight = 1F;
            this.panelX2.BorderTop = 1F;
            this.panelX2.Controls.Add(this.pBtnSms);
            this.panelX2.Controls.Add(this.pBtnPassword);
            this.panelX2.Image = null;
            this.panelX2.IsInnerBorder = false;
            this.panelX2.Location = new System.Drawing.Point(133, 3);
            this.panelX2.MaxImageSize = new System.Drawing.Point(0, 0);
            this.panelX2.Name = "panelX2";
            this.panelX2.ShowTextWith = 0;
            this.panelX2.Size = new System.Drawing.Size(300, 44);
            this.panelX2.TabIndex = 0;
            this.panelX2.TabStop = false;
            // 
            // pBtnSms
            // 
            this.pBtnSms.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pBtnSms.BackColor = System.Drawing.Color.Transparent;
            this.pBtnSms.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.pBtnSms.Bordered = false;
            this.pBtnSms.CheckText = null;
            this.pBtnSms.FirstGradualColor = System.Drawing.Color.Transparent;
            this.pBtnSms.Flag = ((long)(0));
            this.pBtnSms.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pBtnSms.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(150)))), ((int)(((byte)(150)))), ((int)(((byte)(150)))));
            this.pBtnSms.GradualAlign = PosBar.GradualMethod.TopToBottom;
            this.pBtnSms.HalfFaceWidth = 0;
            this.pBtnSms.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(196)))), ((int)(((byte)(196)))), ((int)(((byte)(196)))));
            this.pBtnSms.HeadLined = false;
            this.pBtnSms.Image = null;
            this.pBtnSms.IsEnableColor = true;
            this.pBtnSms.KeepMessage = null;
            this.pBtnSms.Location = new System.Drawing.Point(154, 4);
            this.pBtnSms.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pBtnSms.Name = "pBtnSms";
            this.pBtnSms.OverColor = null;
            this.pBtnSms.Radius = 2;
            this.pBtnSms.SecondGradualColor = System.Drawing.Color.Transparent;
            this.pBtnSms.Size = new System.Drawing.Size(142, 36);
            this.pBtnSms.TabIndex = 3;
            this.pBtnSms.TabStop = false;
            this.pBtnSms.Text = "验证码";
            this.pBtnSms.Click += new System.EventHandler(this.pBtnSms_Click);
            // 
            // pBtnPassword
            // 
            this.pBtnPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pBtnPassword.BackColor = System.Drawing.Color.White;
            this.pBtnPassword.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.pBtnPassword.CheckText = null;
            this.pBtnPassword.FirstGradualColor = System.Drawing.Color.Transparent;
            this.pBtnPassword.Flag = ((long)(0));
            this.pBtnPassword.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pBtnPassword.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(36)))), ((int)(((byte)(36)))));
            this.pBtnPassword.GradualAlign = PosBar.GradualMethod.TopToBottom;
            this.pBtnPassword.HalfFaceWidth = 0;
            this.pBtnPassword.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(196)))), ((int)(((byte)(196)))), ((int)(((byte)(196)))));
            this.pBtnPassword.HeadLined = false;
            this.pBtnPassword.Image = null;
            this.pBtnPassword.IsEnableColor = true;
            this.pBtnPassword.KeepMessage = null;
            this.pBtnPassword.Location = new System.Drawing.Point(4, 4);
            this.pBtnPassword.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pBtnPassword.Name = "pBtnPassword";
            this.pBtnPassword.OverColor = null;
            this.pBtnPassword.Radius = 2;
            this.pBtnPassword.SecondGradualColor = System.Drawing.Color.Transparent;
            this.pBtnPassword.Size = new System.Drawing.Size(142, 36);
            this.pBtnPassword.TabIndex = 2;
            this.pBtnPassword.TabStop = false;
            this.pBtnPassword.Text = "密码";
            this.pBtnPassword.Click += new System.EventHandler(this.pBtnPassword_Click);
            // 
            // pbtnSure
            // 
            this.pbtnSure.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnSure.BackColor = System.Drawing.Color.White;
            this.pbtnSure.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.pbtnSure.CheckText = null;
            this.pbtnSure.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.pbtnSure.Flag = ((long)(0));
            this.pbtnSure.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnSure.ForeColor = System.Drawing.Color.White;
            this.pbtnSure.GradualAlign = PosBar.GradualMethod.TopToBottom;
            this.pbtnSure.HalfFaceWidth = 0;
            this.pbtnSure.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(196)))), ((int)(((byte)(196)))), ((int)(((byte)(196)))));
            this.pbtnSure.HeadLined = false;
            this.pbtnSure.Image = null;
            this.pbtnSure.IsEnableColor = true;
            this.pbtnSure.KeepMessage = null;
            this.pbtnSure.Location = new System.Drawing.Point(191, 154);
            this.pbtnSure.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnSure.Name = "pbtnSure";
            this.pbtnSure.OverColor = null;
            this.pbtnSure.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.pbtnSure.Size = new System.Drawing.Size(171, 40);
            this.pbtnSure.TabIndex = 0;
            this.pbtnSure.TabStop = false;
            this.pbtnSure.Text = "确认";
            this.pbtnSure.Click += new System.EventHandler(this.pbtnSure_Click);
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblTitle.ForeColor = System.Drawing.Color.White;
            this.lblTitle.Location = new System.Drawing.Point(16, 16);
            this.lblTitle.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(96, 16);
            this.lblTitle.TabIndex = 13;
            this.lblTitle.Text = "● 会员验证";
            // 
            // pXClose
            // 
            this.pXClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pXClose.AutoBorderColor = true;
            this.pXClose.BaseColor = System.Drawing.SystemColors.Control;
            this.pXClose.BorderBottom = 0F;
            this.pXClose.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.pXClose.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(122)))), ((int)(((byte)(189)))));
            this.pXClose.BorderLeft = 1F;
            this.pXClose.BorderRight = 0F;
            this.pXClose.BorderTop = 0F;
            this.pXClose.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pXClose.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(203)))), ((int)(((byte)(228)))));
            this.pXClose.Image = global::PosTouch.Properties.Resources.close1;
            this.pXClose.IsInnerBorder = true;
            this.pXClose.Location = new System.Drawing.Point(510, 1);
            this.pXClose.MaxImageSize = new System.Drawing.Point(12, 12);
            this.pXClose.Name = "pXClose";
            this.pXClose.ShowTextWith = 0;
            this.pXClose.Size = new System.Drawing.Size(48, 48);
            this.pXClose.TabIndex = 14;
            this.pXClose.TabStop = false;
            this.pXClose.Click += new System.EventHandler(this.pXClose_Click);
            // 
            // pbtnShowKeyboard
            // 
            this.pbtnShowKeyboard.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnShowKeyboard.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.pbtnShowKeyboard.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(242)))), ((int)(((byte)(242)))));
            this.pbtnShowKeyboard.Bordered = false;
            this.pbtnShowKeyboard.CheckText = null;
            this.pbtnShowKeyboard.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(242)))), ((int)(((byte)(242)))));
            this.pbtnShowKeyboard.Flag = ((long)(0));
            this.pbtnShowKeyboard.GeneralColor = System.Drawing.Color.Transparent;
            this.pbtnShowKeyboard.GradualAlign = PosBar.GradualMethod.TopToBottom;
            this.pbtnShowKeyboard.Gradualed = false;
            this.pbtnShowKeyboard.HalfFaceWidth = 0;
            this.pbtnShowKeyboard.HeadLined = false;
            this.pbtnShowKeyboard.Image = global::PosTouch.Properties.Resources.keyboardgray;
            this.pbtnShowKeyboard.IsEnableColor = true;
            this.pbtnShowKeyboard.KeepMessage = null;
            this.pbtnShowKeyboard.Location = new System.Drawing.Point(463, 1);
            this.pbtnShowKeyboard.MaxImageSize = new System.Drawing.Point(30, 30);
            this.pbtnShowKeyboard.Name = "pbtnShowKeyboard";
            this.pbtnShowKeyboard.OverColor = null;
            this.pbtnShowKeyboard.Radius = 0;
            this.pbtnShowKeyboard.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(242)))), ((int)(((byte)(242)))));
            this.pbtnShowKeyboard.Size = new System.Drawing.Size(46, 48);
            this.pbtnShowKeyboard.TabIndex = 17;
            this.pbtnShowKeyboard.TabStop = false;
            this.pbtnShowKeyboard.Click += new System.EventHandler(this.pbtnShowKeyboard_Click);
            // 
            // txtCustomerPwd
            // 
            this.txtCustomerPwd.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtCustomerPwd.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtCustomerPwd.DisablePaste = false;
            this.txtCustomerPwd.Flag = ((long)(0));
            this.txtCustomerPwd.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtCustomerPwd.Location = new System.Drawing.Point(111, 92);
            this.txtCustomerPwd.Name = "txtCustomerPwd";
            this.txtCustomerPwd.PasswordChar = '☺';
            this.txtCustomerPwd.Size = new System.Drawing.Size(335, 44);
            this.txtCustomerPwd.TabIndex = 19;
            this.txtCustomerPwd.WaterText = "请输入会员密码";
            // 
            // frmCashierPwdOrSms
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.ClientSize = new System.Drawing.Size(560, 544);
            this.Controls.Add(this.pbtnShowKeyboard);
            this.Controls.Add(this.pnlBody);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.pXClose);
            this.Name = "frmCashierPwdOrSms";
            this.Text = "会员验证";
            this.Load += new System.EventHandler(this.frmCashierPwdOrSms_Load);
            this.pnlBody.ResumeLayout(false);
            this.pnlBody.PerformLayout();
            this.panelX2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #region [读取用户输入的密码]
        /// <summary>
        /// 读取用户输入的密码线程
        /// </summary>
        private void che()
        {
            // Repeats the polling loop of the thread started in the load handler: every 500 ms it
            // inits the device, copies the password into the text box on the UI thread, then
            // cancels the device, until the form is disposed.
            while (!this.IsDisposed)
            {
                //休眠
                Thread.Sleep(500);
                string message = string.Empty;
                //是否初始化成功
                if (_pwdKeyboardDeivce.Init(out message))
                {
                    string password = _pwdKeyboardDeivce.GetPassword();
                    this.Invoke(new System.Action(delegate { this.txtCustomerPwd.Text = password; }));
                    _pwdKeyboardDeivce.Cannel(out message);
                }
            }
        }
        #endregion
        #endregion
    }
    #endregion
}
