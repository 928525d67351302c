using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch.Member
{
    /// <summary>
    /// The guider picker of the member sales (the prepaid card sale): the store's guiders, each a button with its
    /// name and job number; a tap picks it. SelectGuider shows it and answers the picked guider, or null when it is
    /// closed without one (when isRequired it stays open until one is picked or there are none).
    /// </summary>
    public class frmGuider : ThemeForm.InnerForm
    {
        private readonly Label lblTitle;
        private readonly Button btnClose;
        private readonly FlowLayoutPanel pnlGuiders;
        private readonly bool isRequired;

        public frmGuider(IEnumerable<Guider> guiders, bool isRequired)
        {
            this.isRequired = isRequired;
            BackColor = Color.FromArgb(0, 153, 203);
            ClientSize = new Size(800, 600);
            Font = new Font("宋体".Localize(), 16F, FontStyle.Regular, GraphicsUnit.Pixel);

            lblTitle = new Label { Location = new Point(10, 12), AutoSize = true, ForeColor = Color.White, Text = "● 选择导购".Localize() };
            btnClose = new Button { Text = "×", Location = new Point(760, 0), Size = new Size(40, 40), FlatStyle = FlatStyle.Flat, ForeColor = Color.White };
            btnClose.Click += (sender, e) => Close();
            pnlGuiders = new FlowLayoutPanel { Location = new Point(1, 41), Size = new Size(798, 558), AutoScroll = true, BackColor = Color.White, Padding = new Padding(10) };
            foreach (var guider in guiders ?? Enumerable.Empty<Guider>())
            {
                var picked = guider;
                var button = new Button
                {
                    Size = new Size(180, 70),
                    Margin = new Padding(6),
                    Text = string.IsNullOrEmpty(guider.JobNumber) ? guider.Name : guider.Name + Environment.NewLine + guider.JobNumber,
                    Tag = guider
                };
                button.Click += (sender, e) =>
                {
                    SelectedGuider = picked;
                    DialogResult = DialogResult.OK;
                    Close();
                };
                pnlGuiders.Controls.Add(button);
            }

            Controls.Add(lblTitle);
            Controls.Add(btnClose);
            Controls.Add(pnlGuiders);
        }

        /// <summary>The guider picked; null while none is.</summary>
        public Guider SelectedGuider { get; private set; }

        /// <summary>The guiders listed (the buttons' guiders, in order).</summary>
        public IEnumerable<Guider> Guiders
        {
            get { return pnlGuiders.Controls.Cast<Control>().Select(o => o.Tag).OfType<Guider>(); }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (isRequired && SelectedGuider == null && pnlGuiders.Controls.Count > 0 && e.CloseReason == CloseReason.UserClosing)
            {
                AppMessageBox.Show("请选择导购！".Localize(), FormStartPosition.CenterScreen, null);
                e.Cancel = true;
                return;
            }
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Shows the store's guiders (IGuiderRepository) and answers the one picked, or null when the picker is
        /// closed without one or the store has no guider.
        /// </summary>
        public static Guider SelectGuider(bool isRequired)
        {
            var repository = ObjectsContainer.GetObject<IGuiderRepository>(false);
            var guiders = repository == null ? new List<Guider>() : (repository.GetGuiders() ?? Enumerable.Empty<Guider>()).ToList();
            if (guiders.Count == 0)
            {
                AppMessageBox.Show("暂无导购！".Localize(), FormStartPosition.CenterScreen, null);
                return null;
            }
            using (var frm = new frmGuider(guiders, isRequired))
            {
                return frm.ShowDialogEx() == DialogResult.OK ? frm.SelectedGuider : null;
            }
        }
    }
}
