/*
 * Builds a refund screen with a fixed 40-pixel header row of column labels above a scrollable
 * white area for the refund item rows. The constructor lays out the controls and then overwrites
 * each header label's font and text with localized versions. ViewBinding accepts only a
 * RefundProductViewModel: it binds the RefundProductItems collection into the scroll panel's inner
 * panel as RefundProductItemView children and registers an IsVisible trigger that shows or hides
 * metroLabel2. Null or any other view model type binds nothing.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PeltaLin.Domain.Objects;
using FenreLor.Controls;
using PosTouch;

using PeltaLin;

namespace PosTouch.Views.ChildViews.Ticket.SalesTicket
{
    public class RefundProductView : MetroPanel, IWinFormView
    {
        private MetroScrollablePanel pContent;
        private MetroPanel metroPanel1;
        private MetroLabel metroLabel7;
        private MetroLabel metroLabel6;
        private MetroLabel metroLabel5;
        private MetroLabel metroLabel4;
        private MetroLabel metroLabel1;
        private MetroLabel metroLabel2;
        private IContainer components = null;

        public RefundProductView()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because the labels are created there; called
            // earlier, their fields would still be null.
            UpdateLocalize();
        }
        private void UpdateLocalize()
        {
            // The font family name also goes through Localize, so a translation can change the
            // typeface, while the size and charset stay the same as the designer values.
            metroLabel1.Font = new Font("微软雅黑".Localize(), 16f, FontStyle.Regular, GraphicsUnit.Pixel, 134);
            metroLabel1.Text = "折后价".Localize();
            metroLabel7.Font = new Font("微软雅黑".Localize(), 16f, FontStyle.Regular, GraphicsUnit.Pixel, 134);
            metroLabel7.Text = "退货数量".Localize();
            metroLabel6.Font = new Font("微软雅黑".Localize(), 16f, FontStyle.Regular, GraphicsUnit.Pixel, 134);
            metroLabel6.Text = "数量".Localize();
            metroLabel5.Font = new Font("微软雅黑".Localize(), 16f, FontStyle.Regular, GraphicsUnit.Pixel, 134);
            metroLabel5.Text = "单价".Localize();
            metroLabel4.Font = new Font("微软雅黑".Localize(), 16f, FontStyle.Regular, GraphicsUnit.Pixel, 134);
            metroLabel4.Text = "商品名称".Localize();
            metroLabel2.Font = new Font("微软雅黑".Localize(), 16f, FontStyle.Regular, GraphicsUnit.Pixel, 134);
            metroLabel2.Text = "序列号".Localize();
        }
        #region IWinFormView 成员

        public PosTouch.Views.IViewLocator ViewLocator { get; set; }

        public IWinFormPage CurrentPage { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel == null)
                return;

            if (viewModel is PosTouch.ViewModels.TicketViewModels.RefundProductViewModel)
            {
                var tempViewModel = viewModel as PosTouch.ViewModels.TicketViewModels.RefundProductViewModel;
                // The items go into pContent.InnerPanel rather than pContent itself, so the rows
                // scroll below the header panel, which stays in place.
                this.CreateItemsBinding<RefundProductItemView, PosTouch.ViewModels.TicketViewModels.RefundProductViewModel,
                    PosTouch.ViewModels.TicketViewModels.RefundProductItemViewModel>(pContent.InnerPanel, tempViewModel, o => o.RefundProductItems);
                this.DataTrigger(tempViewModel, tempViewModel.GetPropertyName(o => o.IsVisible), () =>
                {
                    // The serial-number header shows only while the view model is visible and the
                    // client runs the evsaria edition. Both checks sit in the callback keyed to
                    // IsVisible, so the edition is read again each time it runs.
                    if (tempViewModel.IsVisible && PosClientContext.SecondIndustryVersion == PeltaLin.Domain.Objects.SecondIndustryVersion.evsaria)
                    {
                        metroLabel2.Visible = true;
                    }
                    else
                    {
                        metroLabel2.Visible = false;
                    }
                });
            }
        }

        #endregion

        /// <summary>
        /// Nothing in InitializeComponent assigns components, so the null check keeps the dispose
        /// call from failing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// pContent starts at y = 40, directly under the 40-pixel header, and 40 + 608 = 648 fills
        /// the view's full height.
        /// </summary>
        private void InitializeComponent()
        {
            this.pContent = new MetroScrollablePanel();
            this.metroPanel1 = new MetroPanel();
            this.metroLabel1 = new MetroLabel();
            this.metroLabel7 = new MetroLabel();
            this.metroLabel6 = new MetroLabel();
            this.metroLabel5 = new MetroLabel();
            this.metroLabel4 = new MetroLabel();
            this.metroLabel2 = new MetroLabel();
            this.metroPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pContent
            // 
            this.pContent.AutoScrollbar = true;
            this.pContent.BackColor = Color.White;
            this.pContent.Border = new Padding(0);
            this.pContent.HorizontalScrollbar = false;
            this.pContent.HorizontalScrollbarSize = 10;
            this.pContent.Location = new Point(0, 40);
            this.pContent.Name = "pContent";
            this.pContent.ScrollbarStyle = "ScrollBar";
            this.pContent.Size = new Size(1024, 608);
            this.pContent.TabIndex = 0;
            this.pContent.UseSelectable = true;
            this.pContent.VerticalScrollbar = true;
            this.pContent.VerticalScrollbarSize = 10;
            // 
            // metroPanel1
            // 
            this.metroPanel1.BackColor = Color.FromArgb(255, 255, 255);
            this.metroPanel1.Border = new Padding(0, 0, 0, 1);
            this.metroPanel1.Controls.Add(this.metroLabel2);
            this.metroPanel1.Controls.Add(this.metroLabel1);
            this.metroPanel1.Controls.Add(this.metroLabel7);
            this.metroPanel1.Controls.Add(this.metroLabel6);
            this.metroPanel1.Controls.Add(this.metroLabel5);
            this.metroPanel1.Controls.Add(this.metroLabel4);
            this.metroPanel1.Location = new Point(0, 0);
            this.metroPanel1.Name = "metroPanel1";
            this.metroPanel1.Size = new Size(1024, 40);
            this.metroPanel1.Style = "WhiteAccentColor";
            this.metroPanel1.TabIndex = 2;
            // 
            // metroLabel1
            // 
            this.metroLabel1.AutoSize = true;
            this.metroLabel1.Border = new Padding(0);
            this.metroLabel1.Font = new Font("微软雅黑", 16f, FontStyle.Regular, GraphicsUnit.Pixel, 134);
            this.metroLabel1.Icon = null;
            this.metroLabel1.IconRectangle = new Rectangle(0, 0, 0, 0);
            this.metroLabel1.Location = new Point(550, 10);
            this.metroLabel1.Name = "metroLabel1";
            this.metroLabel1.Size = new Size(48, 21);
            this.metroLabel1.Style = "WhiteAccentColorSubtext";
            this.metroLabel1.TabIndex = 8;
            this.metroLabel1.Text = "折后价";
            // 
            // metroLabel7
            // 
            this.metroLabel7.AutoSize = true;
            this.metroLabel7.Border = new Padding(0);
            this.metroLabel7.Font = new Font("微软雅黑", 16f, FontStyle.Regular, GraphicsUnit.Pixel, 134);
            this.metroLabel7.Icon = null;
            this.metroLabel7.IconRectangle = new Rectangle(0, 0, 0, 0);
            this.metroLabel7.Location = new Point(800, 9);
            this.metroLabel7.Name = "metroLabel7";
            this.metroLabel7.Size = new Size(64, 21);
            this.metroLabel7.Style = "WhiteAccentColorSubtext";
            this.metroLabel7.TabIndex = 7;
            this.metroLabel7.Text = "退货数量";
            // 
            // metroLabel6
            // 
            this.metroLabel6.AutoSize = true;
            this.metroLabel6.Border = new Padding(0);
            this.metroLabel6.Font = new Font("微软雅黑", 16f, FontStyle.Regular, GraphicsUnit.Pixel, 134);
            this.metroLabel6.Icon = null;
            this.metroLabel6.IconRectangle = new Rectangle(0, 0, 0, 0);
            this.metroLabel6.Location = new Point(700, 9);
            this.metroLabel6.Name = "metroLabel6";
            this.metroLabel6.Size = new Size(32, 21);
            this.metroLabel6.Style = "WhiteAccentColorSubtext";
            this.metroLabel6.TabIndex = 6;
            this.metroLabel6.Text = "数量";
            // 
            // metroLabel5
            // 
            this.metroLabel5.AutoSize = true;
            this.metroLabel5.Border = new Padding(0);
            this.metroLabel5.Font = new Font("微软雅黑", 16f, FontStyle.Regular, GraphicsUnit.Pixel, 134);
            this.metroLabel5.Icon = null;
            this.metroLabel5.IconRectangle = new Rectangle(0, 0, 0, 0);
            this.metroLabel5.Location = new Point(400, 9);
            this.metroLabel5.Name = "metroLabel5";
            this.metroLabel5.Size = new Size(32, 21);
            this.metroLabel5.Style = "WhiteAccentColorSubtext";
            this.metroLabel5.TabIndex = 5;
            this.metroLabel5.Text = "单价";
            // 
            // metroLabel4
            // 
            this.metroLabel4.AutoSize = true;
            this.metroLabel4.Border = new Padding(0);
            this.metroLabel4.Font = new Font("微软雅黑", 16f, FontStyle.Regular, GraphicsUnit.Pixel, 134);
            this.metroLabel4.Icon = null;
            this.metroLabel4.IconRectangle = new Rectangle(0, 0, 0, 0);
            this.metroLabel4.Location = new Point(20, 9);
            this.metroLabel4.Name = "metroLabel4";
            this.metroLabel4.Size = new Size(64, 21);
            this.metroLabel4.Style = "WhiteAccentColorSubtext";
            this.metroLabel4.TabIndex = 2;
            this.metroLabel4.Text = "商品名称";
            // 
            // metroLabel2
            // 
            this.metroLabel2.AutoSize = true;
            this.metroLabel2.Border = new Padding(0);
            this.metroLabel2.Font = new Font("微软雅黑", 16f, FontStyle.Regular, GraphicsUnit.Pixel, 134);
            this.metroLabel2.Icon = null;
            this.metroLabel2.IconRectangle = new Rectangle(0, 0, 0, 0);
            this.metroLabel2.Location = new Point(250, 9);
            this.metroLabel2.Name = "metroLabel2";
            this.metroLabel2.Size = new Size(48, 21);
            this.metroLabel2.Style = "WhiteAccentColorSubtext";
            this.metroLabel2.TabIndex = 9;
            this.metroLabel2.Text = "序列号";
            // 
            // RefundProductView
            // 
            this.Controls.Add(this.metroPanel1);
            this.Controls.Add(this.pContent);
            this.Name = "RefundProductView";
            this.Size = new Size(1024, 648);
            this.Style = "WhiteAccentColor";
            this.metroPanel1.ResumeLayout(false);
            this.metroPanel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
