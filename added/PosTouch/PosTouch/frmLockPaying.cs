using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    /// <summary>
    /// The "paying" lock of an online payment: while shown it runs ThreadAction (the pay call) off the UI
    /// thread and closes OK when it succeeds, Cancel when it fails. When the payment waits for the customer
    /// (SetInfo), it shows the wait and a button that runs the completion check. Cancelling calls PayCannel
    /// (the pay call's cancel) and closes with Cancel.
    /// </summary>
    public class frmLockPaying : Form
    {
        private readonly Label lblTitle = new Label { Dock = DockStyle.Top, Height = 60, TextAlign = ContentAlignment.MiddleCenter };
        private readonly Label lblTips = new Label { Dock = DockStyle.Top, Height = 40, TextAlign = ContentAlignment.MiddleCenter };
        private readonly Button btnComplete = new Button { Location = new Point(60, 120), Size = new Size(120, 40), Visible = false };
        private readonly Button btnCancel = new Button { Location = new Point(220, 120), Size = new Size(120, 40) };
        private Func<bool> completeCheck;
        private bool waitingForCustomer;

        public frmLockPaying()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            ClientSize = new Size(400, 180);
            lblTitle.Text = "正在支付，请稍候...".Localize();
            btnCancel.Text = "取消".Localize();
            Controls.Add(btnComplete);
            Controls.Add(btnCancel);
            Controls.Add(lblTips);
            Controls.Add(lblTitle);
            btnCancel.Click += btnCancel_Click;
            btnComplete.Click += btnComplete_Click;
        }

        /// <summary>Seconds before a forced completion is offered; -1 never.</summary>
        public int AllowCompelTimeout { get; set; }

        public long PaymentId { get; set; }

        public int PayMethodCode { get; set; }

        public decimal TotalAmount { get; set; }

        public string SN { get; set; }

        /// <summary>Cancelling is limited while paying.</summary>
        public bool LimitedStopForPaying { get; set; }

        /// <summary>Asks the payment in progress to stop.</summary>
        public Action PayCannel { get; set; }

        /// <summary>The pay call; true when paid (or waiting for the customer).</summary>
        public event Func<bool> ThreadAction;

        public bool IsValidateOnlinePaymentStatus { get; set; }

        /// <summary>The cancel query's answer, when a cancel found the payment done.</summary>
        public WaitForUserPayingResponseModel PaymentCancelResult { get; set; }

        /// <summary>The cashier forced the completion; Note holds the transaction number given.</summary>
        public bool IsForced { get; set; }

        public string Note { get; set; }

        /// <summary>The payment waits for the customer: shows the wait and a button running the completion check.</summary>
        public void SetInfo(string title, string tips, string buttonText, Func<bool> check)
        {
            Action show = () =>
            {
                waitingForCustomer = true;
                completeCheck = check;
                lblTitle.Text = title;
                lblTips.Text = tips;
                btnComplete.Text = buttonText;
                btnComplete.Visible = true;
            };
            if (InvokeRequired)
            {
                Invoke(show);
            }
            else
            {
                show();
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            var action = ThreadAction;
            Task.Factory.StartNew(() => action == null || action()).ContinueWith(t =>
            {
                if (IsDisposed || !Visible)
                {
                    return;
                }
                if (t.IsFaulted || !t.Result)
                {
                    DialogResult = DialogResult.Cancel;
                }
                else if (!waitingForCustomer)
                {
                    DialogResult = DialogResult.OK;
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void btnComplete_Click(object sender, EventArgs e)
        {
            if (completeCheck == null || completeCheck())
            {
                DialogResult = DialogResult.OK;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            PayCannel?.Invoke();
            DialogResult = DialogResult.Cancel;
        }
    }
}
