/*
 * Builds a touch-screen editing panel: a row of column headers above a scrollable list, and a
 * footer with a soft-keyboard button and a confirm button. The constructor first builds the
 * controls, then swaps in localized fonts and captions, then loads the keyboard icon. ViewBinding
 * connects the panel to an EditDomainViewModel. It fills the list with one row view per model item
 * and routes both button clicks to the model's commands.
 */
using System.Drawing;
using System.Windows.Forms;
using PeltaLin;
using FenreLor.Controls;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels.ProductOffice.EditDomain;

namespace PosTouch.Views.ChildViews.ProductOffice.RestaurantVersion.Request
{
    public partial class MSEditDomainContentView : MetroUserControl, IWinFormView
    {
        public MSEditDomainContentView()
        {

            this.InitializeComponent();
            // Must run after InitializeComponent, because it overwrites the fonts and captions
            // that call just created; run earlier, the controls would still be null.
            this.UpdateLocalize();

            this.btnConfirm.EnableSelectable = true;
            //soft keyboard icon
            this.btnKeyboard.Icon = PeltaLin.Domain.Objects.ResourceManager
                .GetImageWithDefaultResources("Images.keybord21x13.png");
        }
        private void UpdateLocalize()
        {
            this.btnKeyboard.Font = new Font("微软雅黑".Localize(), 16, FontStyle.Regular, GraphicsUnit.Pixel);
            this.btnConfirm.Font = new Font("微软雅黑".Localize(), 16, FontStyle.Regular, GraphicsUnit.Pixel);
            this.btnConfirm.Text = "确定".Localize();

            this.listTitle.Font = new Font("微软雅黑".Localize(), 14, FontStyle.Regular, GraphicsUnit.Pixel);
            this.metroLabel6.Font = new Font("微软雅黑".Localize(), 14, FontStyle.Regular, GraphicsUnit.Pixel);
            this.metroLabel6.Text = "备注".Localize();
            this.metroLabel5.Font = new Font("微软雅黑".Localize(), 14, FontStyle.Regular, GraphicsUnit.Pixel);
            this.metroLabel5.Text = "订货量".Localize();
            this.lblBuyPrice.Font = new Font("微软雅黑".Localize(), 14, FontStyle.Regular, GraphicsUnit.Pixel);
            this.lblBuyPrice.Text = "订货价".Localize();
            this.metroLabel3.Font = new Font("微软雅黑".Localize(), 14, FontStyle.Regular, GraphicsUnit.Pixel);
            this.metroLabel3.Text = "单位".Localize();
            this.metroLabel1.Font = new Font("微软雅黑".Localize(), 14, FontStyle.Regular, GraphicsUnit.Pixel);
            this.metroLabel1.Text = "规格".Localize();
        }
        #region IView
        public IViewLocator ViewLocator { get; set; }

        public IWinFormPage CurrentPage { get; set; }

        public void ViewBinding(object viewModel)
        {
            // Any other view model type is ignored, so the buttons stay unbound and the list stays
            // empty.
            if (viewModel is EditDomainViewModel)
            {
                EditDomainViewModel model = (EditDomainViewModel)viewModel;
                this.CreateEventBinding(this.btnKeyboard, ControlEventSource.Click, model.ShowKeyBoardCommand, null);
                // Each entry of model.Items gets its own MSEditDomainItemView, placed in the
                // scroll panel's inner panel rather than in pContent itself.
                IViewExtentions.CreateItemsBinding<MSEditDomainItemView, EditDomainViewModel, EditDomainItemViewModel>(this, this.pContent.InnerPanel, model, o => o.Items, true);
                this.CreateEventBinding(this.btnConfirm, ControlEventSource.Click, model.ConfirmCommand, null);
                // The setting is read only at binding time, so a later change does not relabel the
                // price column until ViewBinding runs again.
                IUserConfigRepository userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false);
                // Only the exact value "1" switches the price header to sale price; any other
                // value keeps the order-price caption.
                if (userConfigRepository.EqualsValue(UserConfigKeys.STOCKINDECODE_AUTOFILLSALEPRICE, "1"))
                {
                    this.lblBuyPrice.Text = "销售价".Localize();
                }
                else
                {
                    this.lblBuyPrice.Text = "订货价".Localize();
                }
            }
        }
        #endregion


    }
}
