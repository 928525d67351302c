/*
 * One refund row of a WinForms sales ticket. It shows a sold product's name, trace code, color,
 * size, prices and sold quantity from a RefundProductItemViewModel, and lets the cashier enter a
 * refund quantity. ViewBinding must receive that view model before the row reacts to anything. It
 * wires read-only label bindings, a two-way binding for the refund quantity box, click commands
 * for the batch and trace code labels, and triggers on IsBatch and RefundQuantity. The quantity
 * box's click handler may prefill the sold quantity from product repository lookups, then runs the
 * view model's click command.
 */
#region Using Directives
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using FenreLor.Controls;
using PeltaLin.Domain.Repositories;
using PosTouch.ViewModels;
using PosTouch.ViewModels.TicketViewModels;
using PeltaLin;
#endregion

namespace PosTouch.Views.ChildViews.Ticket.SalesTicket.RefundProductForApparel
{
    public class RefundProductItemView : MetroPanel, IWinFormView
    {
        #region 声明
        /// <summary>
        /// Shared by the click handler and the data triggers; it stays null until ViewBinding gets
        /// a RefundProductItemViewModel, and the click handler returns early while it is null.
        /// </summary>
        private RefundProductItemViewModel tempViewModel;
        #endregion

        #region 构造
        public RefundProductItemView()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the localized fonts and texts replace the designer
            // values rather than being overwritten by them.
            UpdateLocalize();

            // Color and size columns are only 100 pixels wide, so long values are cut with an
            // ellipsis instead of spilling into the next column.
            lblColor.AutoEllipsis = true;
            lblSize.AutoEllipsis = true;
        }

        private void UpdateLocalize()
        {
            txtRefundQuantity.Font = new System.Drawing.Font(LocalizeExtensions.Localize("微软雅黑"), 16f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            lblQuantity.Font = new System.Drawing.Font(LocalizeExtensions.Localize("微软雅黑"), 16f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            lblPrice.Font = new System.Drawing.Font(LocalizeExtensions.Localize("微软雅黑"), 16f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            lblName.Font = new System.Drawing.Font(LocalizeExtensions.Localize("微软雅黑"), 16f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            // Placeholder text only; the Name binding created in ViewBinding replaces it.
            lblName.Text = LocalizeExtensions.Localize("商品名称\r\n12345678910");
            lblEditBatch.Font = new System.Drawing.Font(LocalizeExtensions.Localize("微软雅黑"), 16f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            lblEditBatch.Text = LocalizeExtensions.Localize("选择批次");
            lblPromotionPrice.Font = new System.Drawing.Font(LocalizeExtensions.Localize("微软雅黑"), 16f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            lblColor.Font = new System.Drawing.Font(LocalizeExtensions.Localize("微软雅黑"), 16f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            lblSize.Font = new System.Drawing.Font(LocalizeExtensions.Localize("微软雅黑"), 16f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
        }
        #endregion

        #region Implementation of IWinFormView

        public IViewLocator ViewLocator { get; set; }
        public IWinFormPage CurrentPage { get; set; }

        public void ViewBinding(object viewModel)
        {
            // A null or differently typed view model leaves the row unbound, with no click handler
            // attached.
            if (viewModel == null) return;

            if (viewModel is RefundProductItemViewModel)
            {
                tempViewModel = viewModel as RefundProductItemViewModel;

                // Each call to ViewBinding attaches one more handler, so the click logic runs once
                // per call that was made.
                txtRefundQuantity.Click += new EventHandler(txtRefundQuantity_Click);

                this.CreateBinding(lblName, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.Name));
                this.CreateBinding(lblTraceCode, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.TraceCodeString));
                this.CreateBinding(lblColor, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.Color));
                this.CreateBinding(lblSize, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.Size));
                this.CreateBinding(lblPrice, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.SellPrice));
                this.CreateBinding(lblPromotionPrice, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.PromotionPrice));
                this.CreateBinding(lblQuantity, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.Quantity));
                // This is the only binding that writes back to the view model, so typed text
                // reaches RefundQuantity, which the RefundQuantity trigger below watches.
                this.CreateBinding(txtRefundQuantity, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.RefundQuantity), isDataSourceUpdate: true);

                this.CreateEventBinding(lblEditBatch, ControlEventSource.Click, command: tempViewModel.BatchCommand);
                this.CreateEventBinding(lblTraceCode, ControlEventSource.Click, command: tempViewModel.TraceCodeCommand);

                // When IsBatch is true, the quantity box is read-only and the batch label is
                // shown, leaving BatchCommand as the visible entry point. When it is false, both
                // settings are reversed.
                this.DataTrigger(tempViewModel, tempViewModel.GetPropertyName(o => o.IsBatch), () =>
                    {
                        if (tempViewModel.IsBatch)
                        {
                            lblEditBatch.Visible = true;
                            txtRefundQuantity.ReadOnly = true;
                        }
                        else
                        {
                            lblEditBatch.Visible = false;
                            txtRefundQuantity.ReadOnly = false;
                        }
                    });
                // Caps the refund at the sold quantity. With Quantity 10, typing 12 resets the
                // text to "10", while typing 10 or 7 is kept. Text that does not parse as a
                // decimal becomes "0", and a null RefundQuantity is left alone.
                this.DataTrigger(tempViewModel, tempViewModel.GetPropertyName(o => o.RefundQuantity),
                    () =>
                    {
                        if (tempViewModel.RefundQuantity != null)
                        {
                            decimal temp;
                            if (Decimal.TryParse(tempViewModel.RefundQuantity.ToString(), out temp))
                            {
                                if (temp > tempViewModel.Quantity)
                                    txtRefundQuantity.Text = tempViewModel.Quantity.ToString();
                            }
                            else
                            {
                                txtRefundQuantity.Text = "0";
                            }
                        }
                    });
            }
        }

        /// <summary>
        /// Handles a tap on the refund quantity box. Any sender that is not a MetroTextBox, or a
        /// row with no bound view model, is ignored.
        /// </summary>
        void txtRefundQuantity_Click(object sender, EventArgs e)
        {
            MetroTextBox temp = sender as MetroTextBox;
            if (temp == null) return;
            if (tempViewModel == null) return;

            // Prefill happens only while no refund quantity has been entered. Weighed products, or
            // those whose common attribute has isBarcodeScale equal to 1, get the full sold
            // quantity selected so the next keystroke replaces it. Other products keep the box as
            // it is.
            if (tempViewModel.RefundQuantity == null)
            {
                IProductRepository productRepository = ObjectsContainer.GetObject<IProductRepository>();
                var productCommonAttribute = productRepository.GetProductCommonAttributeByProductUId(tempViewModel.ProductUId);
                if ((productRepository.IsWeighProduct(tempViewModel.ProductUId))
                    || (productCommonAttribute != null && productCommonAttribute.isBarcodeScale == 1))
                {
                    temp.Text = tempViewModel.Quantity.ToString();
                    temp.SelectAll();//全选
                }
            }


            // Runs whether or not the prefill happened, so the view model always sees the click
            // after any prefilled text is in place.
            ViewCommandExecutor.RunCommand(tempViewModel.RefundQuantityClickCommand, null);
        }
        #endregion

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            // Only releases designer components on an explicit dispose; finalizer calls go
            // straight to the base class.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtRefundQuantity = new FenreLor.Controls.MetroTextBox();
            this.lblQuantity = new FenreLor.Controls.MetroLabel();
            this.lblPrice = new FenreLor.Controls.MetroLabel();
            this.lblName = new FenreLor.Controls.MetroLabel();
            this.lblEditBatch = new FenreLor.Controls.MetroLabel();
            this.lblPromotionPrice = new FenreLor.Controls.MetroLabel();
            this.lblColor = new FenreLor.Controls.MetroLabel();
            this.lblSize = new FenreLor.Controls.MetroLabel();
            this.lblTraceCode = new FenreLor.Controls.MetroLabel();
            this.SuspendLayout();
            // 
            // txtRefundQuantity
            // 
            this.txtRefundQuantity.AutoSelectAllText = true;
            this.txtRefundQuantity.Border = new System.Windows.Forms.Padding(1);
            this.txtRefundQuantity.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtRefundQuantity.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.txtRefundQuantity.IsNumberValidation = true;
            this.txtRefundQuantity.Lines = new string[] {
        "2"};
            this.txtRefundQuantity.Location = new System.Drawing.Point(820, 13);
            this.txtRefundQuantity.MaxLength = 32767;
            this.txtRefundQuantity.Name = "txtRefundQuantity";
            this.txtRefundQuantity.Padding = new System.Windows.Forms.Padding(0, 5, 5, 0);
            this.txtRefundQuantity.PasswordChar = '\0';
            this.txtRefundQuantity.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txtRefundQuantity.SelectedText = "";
            this.txtRefundQuantity.SelectionStart = 0;
            this.txtRefundQuantity.Size = new System.Drawing.Size(100, 35);
            this.txtRefundQuantity.Style = "WhiteAccentColorImportantText";
            this.txtRefundQuantity.TabIndex = 19;
            this.txtRefundQuantity.Text = "2";
            this.txtRefundQuantity.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtRefundQuantity.UseSelectable = true;
            // 
            // lblQuantity
            // 
            this.lblQuantity.Border = new System.Windows.Forms.Padding(0);
            this.lblQuantity.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.lblQuantity.Icon = null;
            this.lblQuantity.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblQuantity.Location = new System.Drawing.Point(740, 0);
            this.lblQuantity.Name = "lblQuantity";
            this.lblQuantity.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.lblQuantity.Size = new System.Drawing.Size(80, 59);
            this.lblQuantity.Style = "WhiteAccentColor";
            this.lblQuantity.TabIndex = 17;
            this.lblQuantity.Text = "10";
            this.lblQuantity.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblPrice
            // 
            this.lblPrice.Border = new System.Windows.Forms.Padding(0);
            this.lblPrice.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.lblPrice.Icon = null;
            this.lblPrice.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblPrice.Location = new System.Drawing.Point(580, 0);
            this.lblPrice.Name = "lblPrice";
            this.lblPrice.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.lblPrice.Size = new System.Drawing.Size(80, 59);
            this.lblPrice.Style = "WhiteAccentColor";
            this.lblPrice.TabIndex = 16;
            this.lblPrice.Text = "10";
            this.lblPrice.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblName
            // 
            this.lblName.Border = new System.Windows.Forms.Padding(0);
            this.lblName.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.lblName.Icon = null;
            this.lblName.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblName.Location = new System.Drawing.Point(20, 0);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(260, 59);
            this.lblName.Style = "WhiteAccentColor";
            this.lblName.TabIndex = 13;
            this.lblName.Text = "商品名称\r\n12345678910";
            this.lblName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblName.WrapToLine = true;
            // 
            // lblEditBatch
            // 
            this.lblEditBatch.Border = new System.Windows.Forms.Padding(0);
            this.lblEditBatch.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.lblEditBatch.Icon = null;
            this.lblEditBatch.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblEditBatch.Location = new System.Drawing.Point(936, 0);
            this.lblEditBatch.Name = "lblEditBatch";
            this.lblEditBatch.Size = new System.Drawing.Size(88, 59);
            this.lblEditBatch.Style = "PrimaryHue";
            this.lblEditBatch.TabIndex = 20;
            this.lblEditBatch.Text = "选择批次";
            this.lblEditBatch.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblEditBatch.Visible = false;
            // 
            // lblPromotionPrice
            // 
            this.lblPromotionPrice.Border = new System.Windows.Forms.Padding(0);
            this.lblPromotionPrice.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.lblPromotionPrice.Icon = null;
            this.lblPromotionPrice.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblPromotionPrice.Location = new System.Drawing.Point(660, 0);
            this.lblPromotionPrice.Name = "lblPromotionPrice";
            this.lblPromotionPrice.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.lblPromotionPrice.Size = new System.Drawing.Size(80, 59);
            this.lblPromotionPrice.Style = "WhiteAccentColor";
            this.lblPromotionPrice.TabIndex = 21;
            this.lblPromotionPrice.Text = "10";
            this.lblPromotionPrice.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblColor
            // 
            this.lblColor.Border = new System.Windows.Forms.Padding(0);
            this.lblColor.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.lblColor.Icon = null;
            this.lblColor.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblColor.Location = new System.Drawing.Point(380, 0);
            this.lblColor.Name = "lblColor";
            this.lblColor.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.lblColor.Size = new System.Drawing.Size(100, 59);
            this.lblColor.Style = "WhiteAccentColor";
            this.lblColor.TabIndex = 22;
            this.lblColor.Text = PosClientContext.ProductColorTitle;
            this.lblColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSize
            // 
            this.lblSize.Border = new System.Windows.Forms.Padding(0);
            this.lblSize.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.lblSize.Icon = null;
            this.lblSize.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblSize.Location = new System.Drawing.Point(480, 0);
            this.lblSize.Name = "lblSize";
            this.lblSize.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.lblSize.Size = new System.Drawing.Size(100, 59);
            this.lblSize.Style = "WhiteAccentColor";
            this.lblSize.TabIndex = 23;
            this.lblSize.Text = PosClientContext.ProductSizeTitle;
            this.lblSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTraceCode
            // 
            this.lblTraceCode.Border = new System.Windows.Forms.Padding(0);
            this.lblTraceCode.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.lblTraceCode.Icon = null;
            this.lblTraceCode.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblTraceCode.Location = new System.Drawing.Point(280, 0);
            this.lblTraceCode.Name = "lblTraceCode";
            this.lblTraceCode.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.lblTraceCode.Size = new System.Drawing.Size(100, 59);
            this.lblTraceCode.Style = "WhiteAccentColor";
            this.lblTraceCode.TabIndex = 24;
            this.lblTraceCode.Text = "-";
            this.lblTraceCode.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // RefundProductItemView
            // 
            this.Border = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.Controls.Add(this.lblTraceCode);
            this.Controls.Add(this.lblSize);
            this.Controls.Add(this.lblColor);
            this.Controls.Add(this.lblPromotionPrice);
            this.Controls.Add(this.lblEditBatch);
            this.Controls.Add(this.txtRefundQuantity);
            this.Controls.Add(this.lblQuantity);
            this.Controls.Add(this.lblPrice);
            this.Controls.Add(this.lblName);
            this.Name = "RefundProductItemView";
            this.Size = new System.Drawing.Size(1024, 60);
            this.Style = "WhiteAccentColor";
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Created in InitializeComponent and placed left to right by X: name 20, trace code 280,
        /// color 380, size 480, price 580, promotion price 660, quantity 740, refund box 820, batch
        /// label 936.
        /// </summary>
        private MetroTextBox txtRefundQuantity;
        private MetroLabel lblQuantity;
        private MetroLabel lblPrice;
        private MetroLabel lblName;
        private MetroLabel lblEditBatch;
        private MetroLabel lblPromotionPrice;
        private MetroLabel lblColor;
        private MetroLabel lblSize;
        private MetroLabel lblTraceCode;
    }
}
