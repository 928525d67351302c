/*
 * Shows one product row of a deposit screen and ties it to a DepositProductItemViewModel. The
 * constructor builds the designer layout, then re-applies localized fonts and texts. ViewBinding
 * then connects the name, prices and quantities to the model, routes batch-label clicks to the
 * model's BatchCommand, and collapses the batch label when the model turns batches off.
 */
using System.Windows.Forms;
using FenreLor;
using PeltaLin;
using PosTouch.ViewModels;
using PosTouch.ViewModels.Deposit;

namespace PosTouch.Views.ChildViews.Deposit
{
    public partial class DepositProductItemView : FenreLor.Controls.MetroPanel, IWinFormView
    {
        public DepositProductItemView()
        {
            // InitializeComponent must come first, because UpdateLocalize replaces properties on
            // the controls it creates.
            InitializeComponent();
            this.UpdateLocalize();
        }

        /// <summary>
        /// Rebuilds each font with the localized family name at the designer's sizes, overriding
        /// the designer values.
        /// </summary>
        private void UpdateLocalize()
        {
            this.txtDepositQuantity.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblQuantity.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.lblPrice.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.lblName.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.lblName.Text = "商品名称\r\n12345678910".Localize();
            this.lblPromotionPrice.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.lblAlreadyDepositQuantity.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.lblBatch.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.lblBatch.Text = "选择批次".Localize();
        }

        #region IWinFormView Members

        public IViewLocator ViewLocator { get; set; }

        public IWinFormPage CurrentPage { get; set; }

        public void ViewBinding(object viewModel)
        {
            // A null model, or one of another type, leaves the row unbound.
            if (viewModel == null) return;
            if (viewModel is DepositProductItemViewModel)
            {
                DepositProductItemViewModel tempViewModel = viewModel as DepositProductItemViewModel;
                this.CreateBinding(lblName, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.Name));
                this.CreateBinding(lblPrice, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.SellPrice));
                this.CreateBinding(lblPromotionPrice, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.PromotionPrice));
                this.CreateBinding(lblQuantity, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.Quantity));
                // Passes "0" as the null value and "0.###" as the format, so 3 shows as "3" and
                // 2.5 as "2.5".
                this.CreateBinding(lblAlreadyDepositQuantity, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.AlreadyDepositQuantity), true, DataSourceUpdateMode.OnPropertyChanged, "0", "0.###");
                // Text-box edits go back to DepositQuantity as the text changes, with the same
                // format but no null replacement.
                this.CreateBinding(txtDepositQuantity, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.DepositQuantity), true, DataSourceUpdateMode.OnPropertyChanged, null, "0.###");
                this.CreateEventBinding(this.lblBatch, ControlEventSource.Click, tempViewModel.BatchCommand);
                this.DataTrigger(tempViewModel, tempViewModel.GetPropertyName(o => o.EnableBatch), () =>
                {
                    // At the designer sizes, hiding the batch label gives its width to the name:
                    // 188 + 81 = 269, so the name then runs from x=20 to x=289, short of the price
                    // column at x=300.
                    if (!tempViewModel.EnableBatch)
                    {
                        this.lblBatch.Visible = false;
                        this.lblName.Size = new System.Drawing.Size(this.lblName.Width + this.lblBatch.Width, this.lblName.Height);
                    }
                }, true);
            }
        }

        #endregion
    }
}
