/*
 * Turns the designer-built edit panel into a localized view wired to an EditDomainViewModel. The
 * constructor lays out the controls, then UpdateLocalize replaces the designer's fonts and
 * captions with localized ones, and the keyboard button gets its icon. ViewBinding then connects
 * the price caption, the two footer buttons and the scrolling item list to the view model, and
 * adds a permission tooltip when the caption is the purchase-price text.
 */
using PeltaLin;
using PeltaLin.Domain;
using FenreLor.Controls;
using PosTouch.ViewModels.ProductOffice.EditDomain;
using System;
using System.Windows;
using System.Windows.Forms;

namespace PosTouch.Views.ChildViews.ProductOffice.RestaurantVersion.AddInventory
{
    public partial class EditDomainContentView : MetroUserControl , IWinFormView
    {
        public EditDomainContentView()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because it overwrites the Font and Text values
            // the designer has just assigned.
            UpdateLocalize();
            btnConfirm.EnableSelectable = true;
            btnKeyboard.Icon = PeltaLin.Domain.Objects.ResourceManager.GetImageWithDefaultResources("Images.keybord21x13.png");
        }

        private void UpdateLocalize()
        {
            // The font family name itself goes through Localize, so each language can map it to
            // its own typeface, while size and pixel unit stay as in the designer.
            btnKeyboard.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            btnConfirm.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnConfirm.Text = PeltaLin.LocalizeExtensions.Localize("确定");
            this.listTitle.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel6.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel6.Text = PeltaLin.LocalizeExtensions.Localize("赠送数量");
            this.metroLabel5.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel5.Text = PeltaLin.LocalizeExtensions.Localize("进货量");
            this.lblBuyPrice.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblBuyPrice.Text = PeltaLin.LocalizeExtensions.Localize("进货价");
            this.metroLabel3.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel3.Text = PeltaLin.LocalizeExtensions.Localize("单位");
            this.metroLabel2.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel2.Text = PeltaLin.LocalizeExtensions.Localize("上次进货价");
        }

        public IViewLocator ViewLocator { get; set; }

        public IWinFormPage CurrentPage { get; set; }

        public void ViewBinding(System.Object viewModel)
        {
            // Any other view-model type, or null, leaves the view unbound without an error.
            if (viewModel is EditDomainViewModel)
            {
                EditDomainViewModel vm = (EditDomainViewModel)viewModel;
                //价格描述绑定
                this.CreateBinding(this.lblBuyPrice, "Text", vm, vm.GetPropertyName(o => o.PriceTitle));
                this.CreateEventBinding(this, this.btnKeyboard, ControlEventSource.Click, vm.ShowKeyBoardCommand);
                // Each entry in vm.Items gets its own EditDomainItemView inside the scrolling
                // panel's inner panel.
                this.CreateItemsBinding<EditDomainItemView, EditDomainViewModel, EditDomainItemViewModel>(this, this.pContent.InnerPanel, vm, o => o.Items, true);//属性绑定
                this.CreateEventBinding(this, this.btnConfirm, ControlEventSource.Click, vm.ConfirmCommand);
                // The caption is compared with the localized text, so the check matches whichever
                // language is active, and PriceTitle must be non-null here because Equals is
                // called on it; other captions get no tooltip.
                if (vm.PriceTitle.Equals(PeltaLin.LocalizeExtensions.Localize("进货价"))) {
                    toolTip1.SetToolTip(this.lblBuyPrice, "如需此权限，请登陆后台-员工-收银员资料-编辑，\n在员工云端工号权限下勾选【编辑货流价】");
                }
            }
        }
    }
}
