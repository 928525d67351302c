/*
 * Builds a stock-count edit panel and connects it to a view model. The constructor lays out the
 * designer controls, then replaces their fonts and header texts with localized versions and loads
 * the keyboard button's icon. ViewBinding takes an untyped view model and, only when it is a
 * StockEditDomainViewModel, does three things: it wires the keyboard button to
 * ShowKeyBoardCommand, fills the scrollable panel with one MSEditDomainItemView per entry in
 * Items, and wires the confirm button to ConfirmCommand. Any other object, including null, leaves
 * the view unbound.
 */
using PeltaLin;
using FenreLor.Controls;
using PosTouch.ViewModels.ProductOffice.StockEidtDomain;
using PosTouch.Views.ChildViews.ProductOffice.RestaurantVersion.Stock;
using System;
using PeltaLin.Domain.Objects;

namespace PosTouch.Views.ChildViews.ProductOffice.RestaurantVersion.Stock
{    
    public partial class MSEditDomainContentView : MetroUserControl, IWinFormView
    {
        #region 构造器
        public MSEditDomainContentView()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because it assigns fonts and texts to controls that
            // are only created there; called earlier, those fields would still be null.
            UpdateLocalize();
            this.btnConfirm.EnableSelectable = true;
            btnKeyboard.Icon = ResourceManager.GetImageWithDefaultResources("Images.keybord21x13.png");
        }
        //更新多语言
        private void UpdateLocalize()
        {
            // The font family name itself passes through Localize, so a language can swap the
            // typeface while keeping the designer's pixel sizes (16 for buttons, 14 for labels).
            this.btnKeyboard.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnConfirm.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnConfirm.Text = "确定".Localize();
            this.listTitle.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel6.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel6.Text = "盘点数量".Localize();
            this.metroLabel5.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel5.Text = "差异数量".Localize();
            this.lblBuyPrice.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblBuyPrice.Text = "系统库存".Localize();
            this.metroLabel3.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel3.Text = "单位".Localize();
            this.metroLabel1.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel1.Text = "规格".Localize();
            this.metroLabel2.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel2.Text = "盘点单价".Localize();
        }
        #endregion

        #region 属性

        /// <summary>
        /// 界面构造方法
        /// </summary>
        public IViewLocator ViewLocator { get; set; }

        /// <summary>
        /// 当前所在的窗体
        /// </summary>
        public IWinFormPage CurrentPage { get; set; }
        #endregion

        #region 绑定
        /// <summary>
        /// 绑定ViewModel
        /// </summary>
        /// <param name="viewModel"></param>
        public void ViewBinding(Object viewModel)
        {
            // The as cast gives null for a wrong type or a null argument, and the guard below then
            // skips every binding without raising an error.
            var eSimpleEditDomainViewModel = viewModel as StockEditDomainViewModel;

            if (eSimpleEditDomainViewModel != null)
            {
                IViewExtentions.CreateEventBinding(this, this.btnKeyboard,
                                    ControlEventSource.Click,
                                    eSimpleEditDomainViewModel.ShowKeyBoardCommand);
                // Rows are generated from the view model's Items and placed in the scrollable
                // panel's InnerPanel rather than in pContent directly.
                IViewExtentions.CreateItemsBinding<MSEditDomainItemView, StockEditDomainViewModel, StockEditDomainItemViewModel>(this,
                    this.pContent.InnerPanel, eSimpleEditDomainViewModel, t => t.Items, true);
                IViewExtentions.CreateEventBinding(this, this.btnConfirm,
                                    ControlEventSource.Click,
                                    eSimpleEditDomainViewModel.ConfirmCommand);
            }
        }
        #endregion
    }
}
