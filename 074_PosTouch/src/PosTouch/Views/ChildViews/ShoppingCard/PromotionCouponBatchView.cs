/*
 * Builds a coupon-batch screen: a search strip with start and end coupon-number boxes, a column
 * header row, a content panel for result items, and previous and next page arrows. The constructor
 * lays out the designer controls, then overwrites their fonts and captions with localized ones and
 * loads the button icons. ViewBinding wires everything to a PromotionCouponViewModel. Text boxes
 * and the coupon label are bound to its properties, buttons are bound to its commands, and the
 * arrows' visibility is bound to its paging flags. A data trigger shows or hides the price column
 * header.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using FenreLor.Controls;
using PosTouch.ViewModels.ShoppingCard;
using System.Windows.Forms;

namespace PosTouch.Views.ChildViews.ShoppingCard
{
    public partial class PromotionCouponBatchView : FenreLor.Controls.MetroUserControl, IWinFormLayout
    {
        public PromotionCouponBatchView()
        {
            // Must run first: it creates every control field that UpdateLocalize and the icon
            // assignments below dereference.
            InitializeComponent();
            this.UpdateLocalize();
            // The designer leaves these buttons' Icon null, so their images exist only from here
            // on.
            this.btnCloseBatch.Icon = ResourceManager.GetImageWithDefaultResources("Images.close2.png");
            this.btnPrevious.Icon = ResourceManager.GetImageWithDefaultResources("Images.leftPage.png");
            this.btnNext.Icon = ResourceManager.GetImageWithDefaultResources("Images.rightPage.png");
        }

        /// <summary>
        /// Replaces each designer font and caption with a localized one. The font family name also
        /// goes through Localize, so a locale can switch typeface as well as text. Column-header
        /// labels keep character set 134, as in the designer. mlabCouponText and metroLabel2 get
        /// only a font here, since their text is not translated in this method.
        /// </summary>
        private void UpdateLocalize()
        {
            mbtnChange.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            mbtnChange.Text = "更换".Localize();
            metroLabel2.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            mtxtCouponEnd.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            mtxtCouponEnd.PromptText = "输入终止礼券券号".Localize();
            metroLabel1.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            metroLabel1.Text = "礼券范围：".Localize();
            mlabCouponText.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            mlabName.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            mlabName.Text = "礼券名称：".Localize();
            mbtnSearch.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            mbtnSearch.Text = "搜索".Localize();
            mtxtCouponBegin.Font = new System.Drawing.Font(PeltaLin.LocalizeExtensions.Localize("微软雅黑"), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            mtxtCouponBegin.PromptText = "输入起始礼券券号".Localize();
            this.btnPrevious.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblRealPrice.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 134);
            lblRealPrice.Text = "售价".Localize();
            metroLabel5.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 134);
            metroLabel5.Text = "原售价".Localize();
            metroLabel3.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 134);
            metroLabel3.Text = "名称".Localize();
            metroLabel4.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 134);
            metroLabel4.Text = "有效期".Localize();
            metroLabel6.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 134);
            metroLabel6.Text = "券号".Localize();
        }

        public IViewLocator ViewLocator { get; set; }

        public IWinFormPage CurrentPage { get; set; }

        /// <summary>
        /// Registers nothing; this view has no layout areas of its own.
        /// </summary>
        public void RegisterAreas()
        {
        }

        /// <summary>
        /// Empty, since no areas are registered for a view to be placed into.
        /// </summary>
        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {
        }

        /// <summary>
        /// Hides the base ViewBinding with new. A null or non-PromotionCouponViewModel argument
        /// returns without binding anything.
        /// </summary>
        public new void ViewBinding(object viewModel)
        {
            if (viewModel == null)
                return;
            if (viewModel is PromotionCouponViewModel)
            {
                var tempViewModel = viewModel as PromotionCouponViewModel;
                this.CreateBinding(mlabCouponText, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.CouponText));
                // DataSourceUpdateMode.OnPropertyChanged pushes each keystroke to CouponBegin, so
                // the search command sees the current text without the box losing focus first.
                this.CreateBinding(mtxtCouponBegin, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.CouponBegin), false, DataSourceUpdateMode.OnPropertyChanged, string.Empty);
                this.CreateBinding(mtxtCouponEnd, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.CouponEnd), false, DataSourceUpdateMode.OnPropertyChanged, string.Empty);
                // The close command gets a null parameter, the search command gets the view model
                // itself, and the remaining commands are bound without one.
                this.CreateEventBinding(this.btnCloseBatch, ControlEventSource.Click, tempViewModel.CloseBatchCommand, null);
                this.CreateEventBinding(this.mbtnSearch, ControlEventSource.Click, tempViewModel.BatchSearchCommand, viewModel);
                this.CreateEventBinding(this.mbtnChange, ControlEventSource.Click, tempViewModel.ShowShoppingCardListCommand);
                this.CreateEventBinding(this.btnPrevious, ControlEventSource.Click, tempViewModel.BatchPreviousPageCommand);
                this.CreateEventBinding(this.btnNext, ControlEventSource.Click, tempViewModel.BatchNextPageCommand);
                // The arrows hide themselves: Previous is hidden on the first page and Next when
                // BatchHasNextPage is false.
                this.CreateBinding(this.btnPrevious, "Visible", tempViewModel, tempViewModel.GetPropertyName(o => o.BatchIsNotFirstPage));
                this.CreateBinding(this.btnNext, "Visible", tempViewModel, tempViewModel.GetPropertyName(o => o.BatchHasNextPage));
                // Fills pContent from the view model's Items, using a PromotionCouponPageItemView
                // for each ShoppingCardItemViewModel.
                this.CreateItemsBinding<PromotionCouponPageItemView, PromotionCouponViewModel, ShoppingCardItemViewModel>(this.pContent, tempViewModel, o => o.Items, true);
                // Runs when IsEnableChangePirce changes, keeping the price column header visible
                // only while price changing is enabled.
                this.DataTrigger(tempViewModel, tempViewModel.GetPropertyName(o => o.IsEnableChangePirce), () =>
                {
                    if (tempViewModel.IsEnableChangePirce)
                    {
                        this.lblRealPrice.Visible = true;
                    }
                    else
                    {
                        this.lblRealPrice.Visible = false;
                    }
                });
            }
        }

        /// <summary>
        /// Explicit interface implementation that forwards to the control's own Name, so the
        /// interface and WinForms share one value.
        /// </summary>
        string IWinFormView.Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }
    }
}
