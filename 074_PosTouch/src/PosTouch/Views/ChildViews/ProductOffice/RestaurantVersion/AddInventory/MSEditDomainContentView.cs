/*
 * Builds an inventory-entry editing panel: a row of column header labels, a scrollable list of
 * per-item views, a keyboard button and a confirm button. The constructor lays out the designer
 * controls and then localizes their fonts and texts. ViewBinding connects the two buttons to
 * commands of an EditDomainViewModel, fills the scrollable panel with one MSEditDomainItemView per
 * entry in its Items, and binds the price header to the view model's PriceTitle.
 */
using System;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Domain.Objects;
using FenreLor.Controls;
using PosTouch.Helper;
using PosTouch.ViewModels.ProductOffice.EditDomain;

namespace PosTouch.Views.ChildViews.ProductOffice.RestaurantVersion.AddInventory
{
    public partial class MSEditDomainContentView : MetroUserControl, IWinFormView
    {
        public MSEditDomainContentView()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because it overwrites the font and text values
            // the designer has just set; the font family name also goes through Localize.
            this.UpdateLocalize();
            btnConfirm.EnableSelectable = true;
            btnKeyboard.Icon = ResourceManager.GetImageWithDefaultResources("Images.keybord21x13.png");
        }

        private void UpdateLocalize() {
            this.btnKeyboard.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnConfirm.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnConfirm.Text = "确定".Localize();
            this.listTitle.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel6.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel6.Text = "赠送数量".Localize();
            this.metroLabel5.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel5.Text = "进货量".Localize();
            this.lblBuyPrice.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblBuyPrice.Text = "进货价".Localize();
            this.metroLabel3.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel3.Text = "单位".Localize();
            this.metroLabel2.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel2.Text = "上次进货价".Localize();
            this.metroLabel1.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel1.Text = "规格".Localize();
        }

        #region IWinFormView 成员

        public IViewLocator ViewLocator
        {
            get;
            set;
        }

        public IWinFormPage CurrentPage
        {
            get;
            set;
        }

        /// <summary>
        /// Any view model that is not an EditDomainViewModel is ignored, leaving the view unbound.
        /// </summary>
        public void ViewBinding(object viewModel)
        {
            if (viewModel is EditDomainViewModel)
            {
                EditDomainViewModel vm = (EditDomainViewModel)viewModel;

                this.CreateEventBinding(btnKeyboard, ControlEventSource.Click, vm.ShowKeyBoardCommand, null);

                //加载项
                this.CreateItemsBinding<MSEditDomainItemView, EditDomainViewModel, EditDomainItemViewModel>(this.pContent.InnerPanel, vm, (o) => o.Items, true);


                this.CreateEventBinding(btnConfirm, ControlEventSource.Click, vm.ConfirmCommand, null);

                // Binds the header text to PriceTitle rather than keeping the fixed localized text
                // set in UpdateLocalize.
                this.CreateBinding(this.lblBuyPrice, "Text", vm, vm.GetPropertyName((o) => o.PriceTitle));
                // Compared once at binding time, so the tooltip is added only if PriceTitle
                // already equals the localized buy-price text then; later changes to PriceTitle
                // neither add nor remove it. PriceTitle must be non-null here.
                if (vm.PriceTitle.Equals("进货价".Localize())) {
                    this.toolTip1.SetToolTip(this.lblBuyPrice, "如需此权限，请登陆后台-员工-收银员资料-编辑，\n在员工云端工号权限下勾选【编辑货流价】");
                }
            }
        }

        #endregion

        #region IWinFormView 成员

        /// <summary>
        /// Explicit implementation forwards to the control's own Name, so the interface and the
        /// control share one value.
        /// </summary>
        string IWinFormView.Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                base.Name = value;
            }
        }

        #endregion
    }
}
