using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch
{
    /// <summary>
    /// The till's Windows Forms waiting box (WaitingWorkerThreadEx.Lock, the hook behind
    /// WaitingWorkerThread.Lock): while shown it runs ThreadAction off the UI thread and closes OK
    /// when it returns true, Cancel when it returns false. Timeout (seconds, 0: none) closes it with
    /// Cancel when the work runs longer. AlterError: an exception of the work is shown to the user
    /// before the box closes (Cancel); otherwise it is only logged and the box closes Cancel too,
    /// like the WPF waiting box. Written from WaitingWorkerThreadEx, its caller.
    /// </summary>
    public class frmLockOperation : Form
    {
        private readonly Label lblMessage = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
        private readonly Label lblWait = new Label { Dock = DockStyle.Top, Height = 40, TextAlign = ContentAlignment.MiddleCenter };
        private readonly Button btnClose = new Button { Dock = DockStyle.Bottom, Height = 40, Visible = false };
        private volatile bool finished;

        public frmLockOperation()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            ControlBox = false;
            ClientSize = new Size(400, 160);
            lblWait.Text = "请稍候...".Localize();
            btnClose.Text = "关闭".Localize();
            Controls.Add(lblMessage);
            Controls.Add(lblWait);
            Controls.Add(btnClose);
            btnClose.Click += (s, e) => Finish(DialogResult.Cancel);
            Shown += frmLockOperation_Shown;
        }

        /// <summary>Show the work's exception to the user (else it is only logged).</summary>
        public bool AlterError { get; set; }

        public string MessageText
        {
            get { return lblMessage.Text; }
            set { lblMessage.Text = value; }
        }

        /// <summary>The work; true: it succeeded.</summary>
        public Func<bool> ThreadAction { get; set; }

        /// <summary>Seconds the work may take (0 or less: no limit).</summary>
        public int Timeout { get; set; }

        public bool isShowCloseBtn
        {
            get { return btnClose.Visible; }
            set { btnClose.Visible = value; }
        }

        public bool IsShowWaitPic
        {
            get { return lblWait.Visible; }
            set { lblWait.Visible = value; }
        }

        private void frmLockOperation_Shown(object sender, EventArgs e)
        {
            if (ThreadAction == null)
            {
                Finish(DialogResult.OK);
                return;
            }
            var worker = new Thread(() =>
            {
                DialogResult result;
                try
                {
                    result = ThreadAction() ? DialogResult.OK : DialogResult.Cancel;
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync("Lock Operation：" + ex.ToString());
                    if (AlterError)
                    {
                        OnUi(() => MessageBox.Show(this, ex.Message, Text));
                        result = DialogResult.Cancel;
                    }
                    else
                    {
                        result = DialogResult.Cancel;
                    }
                }
                OnUi(() => Finish(result));
            }) { IsBackground = true };
            worker.Start();
            if (Timeout > 0)
            {
                var start = DateTime.Now;
                ThreadPool.QueueUserWorkItem(o =>
                {
                    while (!finished)
                    {
                        Thread.Sleep(200);
                        if ((DateTime.Now - start).TotalSeconds >= Timeout)
                        {
                            OnUi(() => Finish(DialogResult.Cancel));
                            break;
                        }
                    }
                });
            }
        }

        private void OnUi(Action action)
        {
            if (IsDisposed || !IsHandleCreated) return;
            try
            {
                BeginInvoke(action);
            }
            catch (InvalidOperationException)
            {
                // the box was closed meanwhile
            }
        }

        private void Finish(DialogResult result)
        {
            if (finished) return;
            finished = true;
            DialogResult = result;
            Close();
        }
    }
}
