/*
 * This is a fixed 1024x768 window that lists CurrentCustomer's deposit history. The constructor
 * builds a title, a close button and a six-column details list. OnLoad reads the history through
 * ProductDepositManager, fetches the named products in one batch and adds one row per record.
 * Record kinds are turned into text by GetDepositTypeName, which is also open to other classes in
 * the assembly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;

namespace PosTouch.Member
{
    /// <summary>
    /// 存取记录: the deposits and take-outs of CurrentCustomer's products (frmTakeDeposit's record button), read from
    /// the store back end when the form opens: time, product, kind, quantity, store and remark of each. A failed
    /// read shows its message and leaves the list empty.
    /// </summary>
    public class frmRecordAccessed : ThemeForm.InnerForm
    {
        private readonly Label lblTitle;
        private readonly Button btnClose;
        private readonly ListView lvRecords;

        public frmRecordAccessed()
        {
            BackColor = Color.FromArgb(0, 153, 203);
            ClientSize = new Size(1024, 768);
            // The font size is set in pixels, so the text does not grow with system DPI while the
            // layout stays fixed.
            Font = new Font("宋体".Localize(), 14F, FontStyle.Regular, GraphicsUnit.Pixel);

            lblTitle = new Label { Location = new Point(10, 12), AutoSize = true, ForeColor = Color.White, Text = "● 存取记录".Localize() };
            // The x position is 984 = 1024 - 40, so the 40-pixel button sits in the top-right
            // corner, and the right anchor keeps it there when the window is resized.
            btnClose = new Button { Text = "×", Location = new Point(984, 0), Size = new Size(40, 40), FlatStyle = FlatStyle.Flat, ForeColor = Color.White, Anchor = AnchorStyles.Top | AnchorStyles.Right };
            btnClose.Click += (sender, e) =>
            {
                // Closing always reports Cancel, since the list has nothing to confirm.
                DialogResult = DialogResult.Cancel;
                Close();
            };
            // The list starts below the 41-pixel title strip and reaches the bottom: 41 + 726 =
            // 767. Anchored on all sides, it grows with the window.
            lvRecords = new ListView
            {
                Location = new Point(1, 41),
                Size = new Size(1022, 726),
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                View = View.Details,
                FullRowSelect = true,
                GridLines = true,
                BackColor = Color.White
            };
            // The column widths sum to 170+260+110+80+150+240 = 1010, which fits inside the list's
            // 1022 pixels.
            lvRecords.Columns.Add("时间".Localize(), 170);
            lvRecords.Columns.Add("品名".Localize(), 260);
            lvRecords.Columns.Add("类型".Localize(), 110);
            lvRecords.Columns.Add("数量".Localize(), 80);
            lvRecords.Columns.Add("门店".Localize(), 150);
            lvRecords.Columns.Add("备注".Localize(), 240);

            Controls.Add(lblTitle);
            Controls.Add(btnClose);
            Controls.Add(lvRecords);
        }

        /// <summary>
        /// This must be set before the form is shown, because OnLoad reads it once.
        /// </summary>
        public Customer CurrentCustomer { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The records are read once, when the form first loads.
            LoadRecords();
        }

        private void LoadRecords()
        {
            List<DepositHistory> histories;
            string msg;
            // On failure the returned message is shown and the list stays empty.
            if (!ProductDepositManager.QueryDepositHistory(CurrentCustomer, 0, out histories, out msg))
            {
                AppMessageBox.Show(msg, FormStartPosition.CenterScreen, null);
                return;
            }
            // Product ids are de-duplicated so that a single lookup covers all records.
            var products = ProductManager.GetProductByUIds(histories.Select(o => o.productUid.ToString()).Distinct().ToList());
            // BeginUpdate and EndUpdate hold off redrawing while the rows are added, and Clear
            // keeps a reload from duplicating rows.
            lvRecords.BeginUpdate();
            lvRecords.Items.Clear();
            foreach (var history in histories)
            {
                // A record whose product is not found shows 未知物品 instead of a name.
                var product = products.FirstOrDefault(o => o.uId == history.productUid);
                lvRecords.Items.Add(new ListViewItem(new[]
                {
                    history.depositTime.ToString("yyyy-MM-dd HH:mm:ss"),
                    product == null ? "未知物品".Localize() : product.name,
                    GetDepositTypeName(history.depositType),
                    AppConvert.ToString(history.depositQuantity, 1000),
                    history.operateUserCompany,
                    history.remark
                }));
            }
            lvRecords.EndUpdate();
        }

        /// <summary>The kind of a record (depositType: 0 存入, 1 取出, 2 退回寄存, 8 系统旧数据变更, 10 系统数据修复).</summary>
        internal static string GetDepositTypeName(int depositType)
        {
            switch (depositType)
            {
                case 0:
                    return "存入".Localize();
                case 1:
                    return "取出".Localize();
                case 2:
                    return "退回寄存".Localize();
                case 8:
                    return "系统旧数据变更".Localize();
                case 10:
                    return "系统数据修复".Localize();
                default:
                    // An unlisted kind shows its raw number, so 5 shows as "5".
                    return depositType.ToString();
            }
        }
    }
}
