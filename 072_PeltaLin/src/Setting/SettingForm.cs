/*
 * Drives a tray-resident settings window that watches and controls a local web host, which runs
 * either as a Windows service or as a desktop process started with /TestServer. CheckStatus is
 * polled through ThreadWorkPool. It detects how the host is registered and whether its
 * shared-memory peer answers, asks for HTTP status over RemoteInvoker when it does, and hands the
 * results to the Refresh methods, which move themselves onto the UI thread. Button handlers
 * install, start, stop or uninstall the host. The serviceStarting flag keeps polling and a second
 * click out while one of these is in progress. Closing the window only hides it unless Exit is
 * chosen from the tray menu.
 */
using System;
using System.ServiceProcess;
using System.Security.Principal;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Diagnostics;
using System.Configuration.Install;
using PeltaLin.WebHost.Client;
using PeltaLin.Comm;
using PeltaLin.Comm.Threading;
using PeltaLin.Core;
using PeltaLin.Business.Local;
using System.Threading;
using PeltaLin.Model;
using SmChannel = PeltaLin.Comm.SmChannel;

namespace PeltaLin.Setting
{
    public partial class SettingForm : Form
    {
        /// <summary>
        /// Service and method names passed to RemoteInvoker for calls into the running host.
        /// </summary>
        const string SERVICE_SystemService = "SystemService";
        const string METHOD_GetHttpStatus = "GetHttpStatus";
        const string METHOD_CheckChangeStatus = "CheckChangeStatus";

        /// <summary>
        /// Optional override of the host executable path; while null, GetServicePath falls back to
        /// the default location.
        /// </summary>
        static string servicePath;

        /// <summary>
        /// Handle of the polling work started in OnShown; it is disposed and cleared in OnClosed.
        /// </summary>
        TimerWork checkStatusTimer;

        /// <summary>
        /// Busy flag: 0 when idle, 1 while an install, start, stop or uninstall is in progress. It
        /// is changed only through Interlocked.CompareExchange, so of two racing clicks only one
        /// claims it. CheckStatus does nothing while it is 1, so a poll cannot overwrite the
        /// in-progress status text.
        /// </summary>
        int serviceStarting;
        /// <summary>
        /// Set only by Exit_Click; while it is false, OnClosing turns every close request into a
        /// hide.
        /// </summary>
        bool forceClosed;

        public SettingForm()
        {
            InitializeComponent();
            notifyMain.Visible = true;

            // Defaults the start mode to the first entry, the service, until a poll detects an
            // existing registration.
            this.comboAppType.SelectedIndex = 0;

            // Tray menu: the first item reopens the window, the second is the path that really
            // closes it.
            var exitMenu = new ContextMenuStrip();
            exitMenu.Items.Add("显示", null, ShowMain);
            exitMenu.Items.Add("退出", null, Exit_Click);
            notifyMain.ContextMenuStrip = exitMenu;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Polling begins once the window is first shown. CheckStatus runs through
            // ThreadWorkPool and so may execute off the UI thread, which is why both Refresh
            // methods check InvokeRequired.
            this.checkStatusTimer = ThreadWorkPool.QueueTimerWork(CheckStatus, 0, 3000);
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            if (!forceClosed)
            {
                // Cancelling keeps the form and its poll alive; the window can be brought back
                // from the tray icon.
                e.Cancel = true;
                this.Hide();
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Ends the status poll only when the form really closes; clearing the field keeps a
            // later pass from disposing it again.
            if (this.checkStatusTimer != null)
            {
                this.checkStatusTimer.Dispose();
                this.checkStatusTimer = null;
            }
        }

        /// <summary>
        /// One poll cycle, skipped while serviceStarting is set. appType is 0 when a service named
        /// PeltaLinWebHost exists, else 1 when autostart is enabled, else -1 for not registered.
        /// The status is 1 if the host's shared-memory peer answers, otherwise 0. Example: an
        /// installed but stopped service gives RefreshServerStatus(0, 0), shown as stopped with
        /// uninstall enabled.
        /// </summary>
        private void CheckStatus()
        {
            // 判断服务是否启动
            if (this.serviceStarting == 0)
            {
                int appType = -1;
                if (ServiceHelper.IsServiceExist("PeltaLinWebHost"))
                {
                    appType = 0;
                }
                else if (AutoStartReg.IsAutoStartEnabled())
                {
                    appType = 1;
                }

                if (SmChannel.IsPeerExist(false, "SmPeltaLinWebServer"))
                {
                    // HTTP status is requested only when the peer answers; Invoke returns the
                    // model, so the polling thread waits for the reply.
                    RefreshServerStatus(1, appType);

                    // 判断HTTP是否启动
                    HttpStatusModel model = RemoteInvoker.Instance.Invoke<HttpStatusModel>(SERVICE_SystemService, METHOD_GetHttpStatus);
                    RefreshHttpStatus(model);
                }
                else
                {
                    // With no peer the HTTP labels keep their last values, while
                    // RefreshServerStatus disables the HTTP buttons.
                    RefreshServerStatus(0, appType);
                }
            }
        }

        /// <summary>
        /// Applies a status code to the service group. 1 means running; 0 or any negative means
        /// stopped; 2 to 5 mean registering, starting, stopping and uninstalling; any other code is
        /// shown as unknown with its number. appType -1 unlocks the mode combo, while 0 or 1 locks
        /// it on service or desktop. Because appType defaults to 0, a call that passes only a
        /// status, such as RefreshServerStatus(5), also locks the combo on the service entry.
        /// </summary>
        private void RefreshServerStatus(int status, int appType = 0)
        {
            // 跨线程
            if (this.InvokeRequired)
            {
                // Re-posts the same call onto the UI thread and returns; BeginInvoke does not
                // wait, so the worker goes on before the controls change.
                this.BeginInvoke(new Action<int, int>(RefreshServerStatus), status, appType);
                return;
            }

            // With nothing registered the user may pick the start mode; once a registration is
            // found, the detected mode is selected and fixed.
            if (appType == -1)
            {
                this.comboAppType.Enabled = true;
            }
            else
            {
                this.comboAppType.Enabled = false;
                if (appType == 0)
                {
                    this.comboAppType.SelectedIndex = 0;
                }
                else
                {
                    this.comboAppType.SelectedIndex = 1;
                }
            }

            // Running: start/stop and uninstall are both allowed, and the HTTP buttons are enabled
            // because calls into the host can now be answered.
            if (status == 1)
            {
                lblServiceStatus.Text = "已启动";
                lblServiceStatus.ForeColor = System.Drawing.Color.Green;

                btnUninstallService.Enabled = true;
                btnStartService.Text = "停止(&T)";
                btnStartService.Enabled = true;

                btnStartHttp.Enabled = true;
                btnHttpSetting.Enabled = true;
            }
            else if (status == 0 || status < 0)
            {
                // A stopped host with nothing registered has nothing to uninstall, so the label
                // reads unregistered and uninstall stays off.
                if (appType == -1)
                {
                    btnUninstallService.Enabled = false;
                    lblServiceStatus.Text = "未注册";
                }
                else
                {
                    btnUninstallService.Enabled = true;
                    lblServiceStatus.Text = "已停止";
                }

                lblServiceStatus.ForeColor = System.Drawing.Color.Red;
                btnStartService.Text = "启动(&T)";
                btnStartService.Enabled = true;

                btnStartHttp.Enabled = false;
                btnHttpSetting.Enabled = false;
            }
            else
            {
                // Codes 2 to 5 are transitional: every action button stays disabled until the
                // worker posts a final status.
                string statusText;
                switch (status)
                {
                    case 2:
                        statusText = "注册中...";
                        break;
                    case 3:
                        statusText = "启动中...";
                        break;
                    case 4:
                        statusText = "停止中...";
                        break;
                    case 5:
                        statusText = "卸载中...";
                        break;
                    default:
                        statusText = "未知状态：" + status;
                        break;
                }

                lblServiceStatus.Text = statusText;
                lblServiceStatus.ForeColor = System.Drawing.Color.Blue;
                btnUninstallService.Enabled = false;
                btnStartService.Enabled = false;

                btnStartHttp.Enabled = false;
                btnHttpSetting.Enabled = false;
            }
        }

        /// <summary>
        /// Shows the port and HTTP state from the host's reply, and the HTTP button caption follows
        /// that state. model must not be null, since Port is read unconditionally.
        /// </summary>
        private void RefreshHttpStatus(HttpStatusModel model)
        {
            // 跨线程
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action<HttpStatusModel>(RefreshHttpStatus), model);
                return;
            }

            this.lblHttpPort.Text = model.Port.ToString();

            if (model.IsStarted)
            {
                lblHttpStatus.Text = "已启动";
                lblHttpStatus.ForeColor = System.Drawing.Color.Green;

                btnStartHttp.Text = "停止(&S)";
            }
            else
            {
                lblHttpStatus.Text = "已停止";
                lblHttpStatus.ForeColor = System.Drawing.Color.Red;

                btnStartHttp.Text = "启动(&S)";
            }
        }

        /// <summary>
        /// Restores the window from any thread. It does nothing before the handle exists, since
        /// BeginInvoke needs a window handle.
        /// </summary>
        public void ShowNormal()
        {
            if (this.IsHandleCreated)
            {
                EventArgs e = new EventArgs();

                if (this.InvokeRequired)
                {
                    this.BeginInvoke(new Action<object, EventArgs>(ShowMain), this, e);
                    return;
                }

                ShowMain(this, e);
            }
        }

        /// <summary>
        /// Also wired to the tray double-click and the Show menu item; it restores a minimized
        /// window after showing it.
        /// </summary>
        void ShowMain(object sender, EventArgs e)
        {
            this.Show();
            this.WindowState = FormWindowState.Normal;
        }

        /// <summary>
        /// Removes the tray icon and sets forceClosed so that OnClosing lets this close go through.
        /// </summary>
        void Exit_Click(object sender, EventArgs e)
        {
            notifyMain.Visible = false;
            forceClosed = true;
            this.Close();
        }

        private void btnStartHttp_Click(object sender, EventArgs e)
        {
            // Calls CheckChangeStatus asynchronously and shows the HTTP status it returns when the
            // Then callback runs.
            RemoteInvoker.Instance.AsyncInvoke<HttpStatusModel>(this, SERVICE_SystemService, METHOD_CheckChangeStatus)
                .Then(model =>
                {
                    RefreshHttpStatus(model);
                });
        }

        private void btnHttpSetting_Click(object sender, EventArgs e)
        {
            // Modal dialog, disposed as soon as it returns.
            using (var form = new HttpSettingForm())
            {
                form.ShowDialog();
            }
        }

        /// <summary>
        /// Host executable used for install, start and uninstall: the path given to SetServicePath
        /// if there is one, else PeltaLin.WebHost.exe resolved by SysUtils.GetPath.
        /// </summary>
        public static string GetServicePath()
        {
            return servicePath ?? SysUtils.GetPath("PeltaLin.WebHost.exe");
        }

        public static void SetServicePath(string path)
        {
            servicePath = path;
        }

        private void btnUninstallService_Click(object sender, EventArgs e)
        {
            // The combo index decides the mode: 0 removes the Windows service, 1 unregisters the
            // desktop autostart.
            bool isService = this.comboAppType.SelectedIndex == 0;
            if (MessageBox.Show(isService ? "您确认要卸载服务？" : "您确认要注销应用？", "询问", MessageBoxButtons.OKCancel) == System.Windows.Forms.DialogResult.OK)
            {
                if (isService)
                {
                    // Claims the busy flag; if another operation holds it, the click is ignored
                    // without a message.
                    if (Interlocked.CompareExchange(ref this.serviceStarting, 1, 0) == 0)
                    {
                        try
                        {
                            // Uninstall runs on a worker thread, showing status 5 first.
                            ThreadWorkPool.QueueThreadWork(() =>
                            {
                                RefreshServerStatus(5);
                                try
                                {
                                    SelfInstaller.UninstallMe(GetServicePath());
                                }
                                finally
                                {
                                    // The flag is released before CheckStatus, which does nothing
                                    // while it is set. The finally also releases it if UninstallMe
                                    // throws, though CheckStatus is then skipped.
                                    Interlocked.CompareExchange(ref this.serviceStarting, 0, 1);
                                }
                                CheckStatus();
                            });
                        }
                        catch (Exception exp)
                        {
                            // Reached when queuing the work throws; releasing the flag lets later
                            // clicks work again.
                            LogUtils.LogError(exp);
                            Interlocked.CompareExchange(ref this.serviceStarting, 0, 1);
                        }
                    }
                }
                else
                {
                    try
                    {
                        // Desktop mode: a running host is asked to exit through
                        // ApplicationExitService.DoExit, then self-running is switched off and a
                        // poll cycle runs here on the UI thread.
                        if (SmChannel.IsPeerExist(false, "SmPeltaLinWebServer"))
                        {
                            RemoteInvoker.Instance.AsyncInvoke(this, "ApplicationExitService", "DoExit")
                                .Then(model =>
                                {
                                });
                        }

                        AutoStartReg.SetSelfRunning(false, null);
                        CheckStatus();
                    }
                    catch (Exception exp)
                    {
                        LogUtils.LogError(exp);
                        MessageBox.Show("注销失败：" + exp.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Start or stop for the selected mode. The peer check decides the direction: no answering
        /// host means start, an answering one means stop.
        /// </summary>
        private void btnStartService_Click(object sender, EventArgs e)
        {
            bool isService = this.comboAppType.SelectedIndex == 0;

            if (isService)
            {
                if (Interlocked.CompareExchange(ref this.serviceStarting, 1, 0) == 0)
                {
                    // Records whether a worker took over the busy flag; if queuing throws before
                    // that, the outer finally releases it instead.
                    bool handled = false;
                    try
                    {
                        if (!SmChannel.IsPeerExist(false, "SmPeltaLinWebServer"))
                        {
                            ThreadWorkPool.QueueThreadWork(() =>
                            {
                                try
                                {
                                    if (isService)
                                    {
                                        string exePath = GetServicePath();
                                        // Installs the service if needed and starts it, reporting
                                        // through the callback: the Installing step shows status
                                        // 2, Starting shows status 3.
                                        ServiceControllerStatus? status = ServiceHelper.CheckStartService(
                                            "PeltaLinWebHost", exePath, (step) =>
                                            {
                                                if (step == ServiceStartStep.Installing)
                                                {
                                                    RefreshServerStatus(2);
                                                }
                                                else if (step == ServiceStartStep.Starting)
                                                {
                                                    RefreshServerStatus(3);
                                                }
                                            });
                                        // Final status: null becomes -1 and any state other than
                                        // Running becomes 0, both shown as stopped, while Running
                                        // becomes 1. Example: Stopped gives 0.
                                        int wrapStatus = 0;
                                        if (status == null)
                                        {
                                            wrapStatus = -1;
                                        }
                                        else if (status.Value == ServiceControllerStatus.Running)
                                        {
                                            wrapStatus = 1;
                                        }
                                        RefreshServerStatus(wrapStatus);
                                    }
                                    else
                                    {
                                        if (!AutoStartReg.IsAutoStartEnabled())
                                        {
                                            AutoStartReg.SetSelfRunning(true, "/TestServer /Hide");
                                        }
                                    }
                                }
                                finally
                                {
                                    Interlocked.CompareExchange(ref this.serviceStarting, 0, 1);
                                }
                            });
                            handled = true;
                        }
                        else
                        {
                            ThreadWorkPool.QueueThreadWork(() =>
                            {
                                try
                                {
                                    string exePath = GetServicePath();
                                    // Stops the service; the Starting step it reports is shown as
                                    // status 4, stopping.
                                    ServiceControllerStatus? status = ServiceHelper.CheckStopService(
                                        "PeltaLinWebHost", (step) =>
                                        {
                                            if (step == ServiceStartStep.Starting)
                                            {
                                                RefreshServerStatus(4);
                                            }
                                        });
                                    int wrapStatus = 0;
                                    if (status == null)
                                    {
                                        wrapStatus = -1;
                                    }
                                    else if (status.Value == ServiceControllerStatus.Running)
                                    {
                                        wrapStatus = 1;
                                    }
                                    RefreshServerStatus(wrapStatus);
                                }
                                finally
                                {
                                    Interlocked.CompareExchange(ref this.serviceStarting, 0, 1);
                                }
                            });
                            handled = true;
                        }
                    }
                    finally
                    {
                        if (!handled)
                        {
                            Interlocked.CompareExchange(ref this.serviceStarting, 0, 1);
                        }
                    }
                }
            }
            else
            {
                // Desktop mode: the work here runs synchronously on the UI thread, and the finally
                // releases the flag when the handler returns.
                if (Interlocked.CompareExchange(ref this.serviceStarting, 1, 0) == 0)
                {
                    try
                    {
                        if (!SmChannel.IsPeerExist(false, "SmPeltaLinWebServer"))
                        {
                            // Enables autostart with /TestServer /Hide if it is not on yet, then
                            // launches the host right away.
                            if (!AutoStartReg.IsAutoStartEnabled())
                            {
                                AutoStartReg.SetSelfRunning(true, "/TestServer /Hide");
                            }

                            StartTestServerProcess();
                        }
                        else
                        {
                            // An answering host is told to exit, and a poll cycle runs once the
                            // call completes.
                            RemoteInvoker.Instance.AsyncInvoke(this, "ApplicationExitService", "DoExit")
                                .Then(model =>
                                {
                                    CheckStatus();
                                });
                        }
                    }
                    finally
                    {
                        Interlocked.CompareExchange(ref this.serviceStarting, 0, 1);
                    }
                }
            }
        }
        
        /// <summary>
        /// Starts this same executable with /TestServer through the runas verb, which requests
        /// elevation. The process handle is released at once, without waiting for the process. A
        /// refused elevation prompt is only logged; other failures are also shown to the user.
        /// </summary>
        private void StartTestServerProcess()
        {
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo();
                psi.FileName = System.Windows.Forms.Application.ExecutablePath;
                psi.Verb = "runas";
                psi.Arguments = "/TestServer";
                using (Process.Start(psi))
                {
                }
            }
            catch (System.ComponentModel.Win32Exception exp)
            {
                LogUtils.LogError(exp);
                if (exp.NativeErrorCode == 1223) //Error: The operation was cancelled by the user
                {
                    LogUtils.LogError("用户拒绝了管理员权限请求", exp);
                }
                else
                {
                    MessageBox.Show("启动失败: " + exp.Message);
                    LogUtils.LogError(exp);
                }
            }
            catch (Exception exp)
            {
                MessageBox.Show("启动失败: " + exp.Message);
                LogUtils.LogError(exp);
            }
        }
    }
}
