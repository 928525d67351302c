/*
 * Hosts the web server inside a window that shows the monitor log and can start hidden. The
 * constructor creates the server on the shared-memory address that the settings window probes, and
 * hands it DoAppExit so that a remote exit request closes the form. The server starts in OnLoad,
 * its HTTP side is checked right after, and it stops in OnClosed. Until forceClosed is set,
 * closing only hides the window.
 */
using System;
using System.Text;
using System.Windows.Forms;
using PeltaLin.Comm.Log;

namespace PeltaLin.WebHost
{
    public partial class TestServerForm : Form
    {
        /// <summary>
        /// Address that the settings window checks with SmChannel.IsPeerExist to tell whether this
        /// host is running.
        /// </summary>
        const string SmAddress = "SmPeltaLinWebServer";

        WebServer server;
        bool forceClosed;
        bool isHideAfterInited;

        public TestServerForm(bool initHide)
        {
            InitializeComponent();
            server = new WebServer(SmAddress);
            server.SetApplicationExit(DoAppExit);
            isHideAfterInited = initHide;

            // Each update to the Monitor queue redraws the log text through OnMessageChanged.
            var queue = MessageQueueManager.RegisterQueue("Monitor", 500);
            queue.RegisterListener(OnMessageChanged);
        }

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

        void ShowMain(object sender, EventArgs e)
        {
            this.Show();
            this.WindowState = FormWindowState.Normal;
        }

        void Exit_Click(object sender, EventArgs e)
        {
            notifyMain.Visible = false;
            forceClosed = true;
            this.Close();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            if (!forceClosed)
            {
                e.Cancel = true;
                this.Hide();
            }
        }

        /// <summary>
        /// Runs on the UI thread and rebuilds the whole text from every queued message, with a
        /// blank line after each, then scrolls to the end.
        /// </summary>
        private void OnMessageChanged(MessageQueue queue, string message)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action<MessageQueue, string>(OnMessageChanged), queue, message);
                return;
            }

            string[] messages = queue.GetAllMessages();
            StringBuilder resultBuilder = new StringBuilder();

            foreach (var oneMessage in messages)
            {
                resultBuilder.AppendLine(oneMessage);
                resultBuilder.AppendLine();
            }

            txtInfo.Text = resultBuilder.ToString();
            txtInfo.SelectionStart = txtInfo.Text.Length;
            txtInfo.ScrollToCaret();
        }

        /// <summary>
        /// Uses the blocking Invoke, so the server's calling thread waits until the form has
        /// closed.
        /// </summary>
        private void DoAppExit()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(DoAppExit));
                return;
            }

            forceClosed = true;
            this.Close();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            server.Start();
            server.CheckStartHttp();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            MessageQueueManager.WriteMonitorMessage("****************** 云鹿Web服务已启动 ******************");

            // With initHide the window is hidden only after its first show, so its handle already
            // exists and ShowNormal can still bring it back.
            if (isHideAfterInited)
            {
                this.Hide();
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            server.Stop();
        }
    }
}
