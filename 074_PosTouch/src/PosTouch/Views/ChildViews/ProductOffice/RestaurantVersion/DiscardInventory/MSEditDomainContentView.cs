/*
 * Shows a header row of localized column captions above a scrolling list of item rows, with
 * keyboard and confirm buttons in a footer. The constructor first builds the designer layout and
 * then overwrites its fonts and captions with localized values. ViewBinding then connects the
 * buttons to view-model commands and fills the list with one MSEditDomainItemView per entry in the
 * view model's Items. It also binds the price column caption to PriceTitle.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using FenreLor.Controls;
using PosTouch.ViewModels.ProductOffice.EditDomain;
using System.Drawing;
using System.Windows.Forms;
using FenreLor;

namespace PosTouch.Views.ChildViews.ProductOffice.RestaurantVersion.DiscardInventory
{
    public partial class MSEditDomainContentView : MetroUserControl, IWinFormView
    {
        #region Constructors
        public MSEditDomainContentView()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because it replaces the fonts and text the designer
            // just set; in the reverse order the designer values would win.
            UpdateLocalize();
            btnConfirm.EnableSelectable = true;
            btnKeyboard.Icon = ResourceManager.GetImageWithDefaultResources("Images.keybord21x13.png");
        }

        private void UpdateLocalize()
        {

            // The font family name also goes through Localize, so a locale can swap the typeface;
            // pixel sizes match the designer (16 for buttons, 14 for labels).
            btnKeyboard.Font = new Font("微软雅黑".Localize(), 16, FontStyle.Regular, GraphicsUnit.Pixel);


            btnConfirm.Font = new Font("微软雅黑".Localize(), 16, FontStyle.Regular, GraphicsUnit.Pixel);
            btnConfirm.Text = "确定".Localize();


            listTitle.Font = new Font("微软雅黑".Localize(), 14, FontStyle.Regular, GraphicsUnit.Pixel);

            metroLabel6.Font = new Font("微软雅黑".Localize(), 14, FontStyle.Regular, GraphicsUnit.Pixel);
            metroLabel6.Text = "报损原因".Localize();

            metroLabel5.Font = new Font("微软雅黑".Localize(), 14, FontStyle.Regular, GraphicsUnit.Pixel);
            metroLabel5.Text = "报损量".Localize();

            
            lblBuyPrice.Font = new Font("微软雅黑".Localize(), 14, FontStyle.Regular, GraphicsUnit.Pixel);
            // Only a starting caption: ViewBinding binds this label's Text to PriceTitle.
            lblBuyPrice.Text = "报损单价".Localize();

            metroLabel3.Font = new Font("微软雅黑".Localize(), 14, FontStyle.Regular, GraphicsUnit.Pixel);
            metroLabel3.Text = "单位".Localize();

            metroLabel1.Font = new Font("微软雅黑".Localize(), 14, FontStyle.Regular, GraphicsUnit.Pixel);
            metroLabel1.Text = "规格".Localize();

            metroLabel2.Font = new Font("微软雅黑".Localize(), 14, FontStyle.Regular, GraphicsUnit.Pixel);
            metroLabel2.Text = "报损库存".Localize();
        }
        #endregion

        #region IWinFormView Members

        /// <summary>
        /// Both properties are set from outside; nothing in this class reads them.
        /// </summary>
        public IViewLocator ViewLocator { get; set; }

        public IWinFormPage CurrentPage { get; set; }

        #endregion

        #region IView Members

        public void ViewBinding(object viewModel)
        {
            // Any other view-model type is skipped silently, leaving the view with no bindings.
            if (viewModel is EditDomainViewModel)
            {
                var mViewModel = (EditDomainViewModel)viewModel;

                this.CreateEventBinding(btnKeyboard, ControlEventSource.Click, mViewModel.ShowKeyBoardCommand);
                // Rows go into the scrollable panel's InnerPanel, not into pContent itself.
                this.CreateItemsBinding<MSEditDomainItemView, EditDomainViewModel, EditDomainItemViewModel>(pContent.InnerPanel, mViewModel, o => o.Items);
                this.CreateEventBinding(btnConfirm, ControlEventSource.Click, mViewModel.ConfirmCommand);
                this.CreateBinding(lblBuyPrice, "Text", mViewModel, mViewModel.GetPropertyName(o => o.PriceTitle));
            }
        }

        #endregion
    }
}
