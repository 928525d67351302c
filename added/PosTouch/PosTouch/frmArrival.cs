using System;
using System.Drawing;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch
{
    /// <summary>
    /// The store's goods arrival (opened from a product request or transfer message): how many goods sheets
    /// sent to the store wait to be received (chain-store receive sheets in state "0").
    /// </summary>
    public class frmArrival : BaseForm
    {
        private readonly Label lblWaiting;

        private readonly Button btnClose;

        public frmArrival()
        {
            Text = "到货提醒".Localize();
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(360, 140);
            lblWaiting = new Label { AutoSize = false, Location = new Point(20, 20), Size = new Size(320, 50) };
            btnClose = new Button { Text = "关闭".Localize(), Location = new Point(250, 90), Size = new Size(90, 32), DialogResult = DialogResult.OK };
            Controls.Add(lblWaiting);
            Controls.Add(btnClose);
            AcceptButton = btnClose;
            Load += (sender, e) => LoadWaiting();
        }

        /// <summary>The number of sheets waiting to be received (0 without the repository).</summary>
        public int WaitingCount { get; private set; }

        private void LoadWaiting()
        {
            var repository = ObjectsContainer.GetObject<IChainStoreReceiveSheetRepository>(false);
            WaitingCount = repository?.GetChainStoreReceiveSheetCountForState("0") ?? 0;
            lblWaiting.Text = string.Format("待收货单据：{0}".Localize(), WaitingCount);
        }
    }
}
