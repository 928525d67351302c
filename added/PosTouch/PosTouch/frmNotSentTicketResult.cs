using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace PosTouch
{
    /// <summary>
    /// The till's sales not yet sent to the store's server (ticket.sentState = 0): their number, time and amount,
    /// newest first, for the cashier to see what is still waiting to be uploaded.
    /// </summary>
    public class frmNotSentTicketResult : Form
    {
        private const string NotSentTicketSql =
            "SELECT sn AS '单号', datetime AS '时间', totalAmount AS '金额' FROM ticket WHERE sentState = @sentState ORDER BY datetime DESC";

        private readonly DataGridView grid;

        public frmNotSentTicketResult()
        {
            Text = "未上传单据";
            StartPosition = FormStartPosition.CenterScreen;
            Size = new Size(640, 480);
            grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect
            };
            Controls.Add(grid);
        }

        /// <summary>The sales of the till whose upload is still open.</summary>
        public static DataTable GetNotSentTickets()
        {
            using (var connection = PeltaLin.Domain.Objects.DBConnectionFactory.Create(PeltaLin.Domain.Objects.Databases.PosDb))
            {
                return connection.GetDataTable(NotSentTicketSql, new System.Data.SQLite.SQLiteParameter("@sentState", (object)0));
            }
        }

        /// <summary>Shows the sales not yet sent.</summary>
        public static void ShowDlg()
        {
            using (var frm = new frmNotSentTicketResult())
            {
                frm.grid.DataSource = GetNotSentTickets();
                frm.ShowDialog();
            }
        }
    }
}
