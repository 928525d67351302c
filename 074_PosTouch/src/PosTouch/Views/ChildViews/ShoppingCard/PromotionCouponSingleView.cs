/*
 * A touch-screen control for looking up promotion coupons, made of a search bar, a row of column
 * headers, an item panel and previous/next paging buttons. ViewBinding connects these controls to
 * a PromotionCouponViewModel. Button clicks run its commands, and the code box is bound two-way to
 * Code. The item panel is built from SinglePromotionCouponitems, and visibility flags decide
 * whether the paging buttons and one price header are shown. The constructor must call
 * InitializeComponent before UpdateLocalize and the icon setup, because both use the controls it
 * creates.
 */
namespace PosTouch.Views.ChildViews.ShoppingCard
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using FenreLor.Controls;
    using PeltaLin.Domain.Objects;

    using PosTouch.ViewModels.ShoppingCard;

    using PeltaLin;

    /// <summary>
    /// 促销优惠券单页内容
    /// </summary>
    public class PromotionCouponSingleView : MetroUserControl, IWinFormLayout, IWinFormView
    {
        #region Controls

        private MetroPanel mpnlSearch;

        private MetroButton mbtnSearch;

        private MetroTextBox mtxtCode;

        private MetroButton mbtnBatch;

        private MetroLabel metroLabel1;

        private MetroLabel metroLabel2;

        private MetroLabel metroLabel3;

        private MetroLabel metroLabel5;

        private MetroPanel metroPanel1;

        /// <summary>
        /// CreateItemsBinding fills this 900x448 panel with one PromotionCouponPageItemView for
        /// each item in the view model's collection.
        /// </summary>
        private MetroPanel pContent;

        private MetroButton btnNext;

        private MetroButton btnPrevious;

        /// <summary>
        /// Header label whose visibility follows IsEnableChangePirce through the DataTrigger in
        /// ViewBinding.
        /// </summary>
        private MetroLabel lblRealPrice;

        private IContainer components = null;

        #endregion

        #region Construct Functions

        public PromotionCouponSingleView()
        {
            this.InitializeComponent();
            // Replaces the designer's hard-coded fonts and texts with their Localize results, so
            // it has to come after InitializeComponent.
            this.UpdateLocalize();

            // The paging buttons carry no text. Each is 16x52, and its icon rectangle covers the
            // whole button, so the icon is all that shows.
            this.btnPrevious.Icon = ResourceManager.GetImageWithDefaultResources("Images.leftPage.png");
            this.btnNext.Icon = ResourceManager.GetImageWithDefaultResources("Images.rightPage.png");
        }

        private void UpdateLocalize()
        {
            this.mbtnBatch.Font = new Font("微软雅黑".Localize(), 16, FontStyle.Regular, GraphicsUnit.Pixel);
            this.mbtnBatch.Text = "批量".Localize();

            this.mbtnSearch.Font = new Font("微软雅黑".Localize(), 16, FontStyle.Regular, GraphicsUnit.Pixel);
            this.mbtnSearch.Text = "搜索".Localize();

            this.mtxtCode.Font = new Font("微软雅黑".Localize(), 16, FontStyle.Regular, GraphicsUnit.Pixel);
            this.mtxtCode.PromptText = "输入或扫描礼券/代金券券号".Localize();

            // The header labels pass the same trailing charset byte as the designer does, while
            // the buttons and text box leave it out.
            this.metroLabel1.Font = new Font("微软雅黑".Localize(), 16, FontStyle.Regular, GraphicsUnit.Pixel, 134);
            this.metroLabel1.Text = "券号".Localize();

            this.metroLabel2.Font = new Font("微软雅黑".Localize(), 16, FontStyle.Regular, GraphicsUnit.Pixel, 134);
            this.metroLabel2.Text = "有效期".Localize();

            this.metroLabel3.Font = new Font("微软雅黑".Localize(), 16, FontStyle.Regular, GraphicsUnit.Pixel, 134);
            this.metroLabel3.Text = "名称".Localize();

            this.metroLabel5.Font = new Font("微软雅黑".Localize(), 16, FontStyle.Regular, GraphicsUnit.Pixel, 134);
            this.metroLabel5.Text = "原售价".Localize();

            this.lblRealPrice.Font = new Font("微软雅黑".Localize(), 16, FontStyle.Regular, GraphicsUnit.Pixel, 134);
            this.lblRealPrice.Text = "售价".Localize();

            // btnPrevious gets a localized font here but no text, and btnNext is not touched.
            this.btnPrevious.Font = new Font("微软雅黑".Localize(), 16, FontStyle.Regular, GraphicsUnit.Pixel);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            // Each layout pass puts focus back in the code box and selects its text. A new typed
            // or scanned code then replaces the old one. This happens on every layout, not only
            // when the control is first shown.
            this.mtxtCode.Focus();
            this.mtxtCode.SelectAll();
        }

        #endregion

        #region IWinFormLayout

        public IViewLocator ViewLocator { get; set; }

        public IWinFormPage CurrentPage { get; set; }

        /// <summary>
        /// This view has no layout areas of its own, so both members of the layout contract are
        /// empty.
        /// </summary>
        public void RegisterAreas()
        {

        }

        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {

        }

        #endregion

        #region IWinFormView

        public void ViewBinding(object viewModel)
        {
            // A null or non-matching view model returns at once and wires nothing, which leaves
            // every button without a handler.
            if (viewModel == null) return;
            if (viewModel is PromotionCouponViewModel)
            {
                //礼券、代金券信息Model
                PromotionCouponViewModel tempViewModel = viewModel as PromotionCouponViewModel;

                this.CreateEventBinding(this.mbtnBatch, ControlEventSource.Click, tempViewModel.BatchCommand, null);
                this.CreateEventBinding(this.mbtnSearch, ControlEventSource.Click, tempViewModel.SearchCommand, null);

                //单号
                this.CreateBinding(this.mtxtCode, "Text", tempViewModel,
                                    tempViewModel.GetPropertyName(o => o.Code),
                                    false,
                                    DataSourceUpdateMode.OnPropertyChanged,
                                    string.Empty,
                                    string.Empty);

                // The type arguments are the item view, the owning view model and the item view
                // model.
                this.CreateItemsBinding<PromotionCouponPageItemView, PromotionCouponViewModel, ShoppingCardItemViewModel>(this.pContent,
                                        tempViewModel,
                                        o => o.SinglePromotionCouponitems,
                                        true);

                this.CreateEventBinding(this.btnPrevious, ControlEventSource.Click, tempViewModel.PromotionCouponPreviousPageCommand, null);
                this.CreateEventBinding(this.btnNext, ControlEventSource.Click, tempViewModel.PromotionCouponNextPageCommand, null);

                // The previous button is hidden on the first page, and the next button is hidden
                // when there is no next page.
                this.CreateBinding(this.btnPrevious, "Visible", tempViewModel, tempViewModel.GetPropertyName(o => o.PromotionCouponIsNotFirstPage));
                this.CreateBinding(this.btnNext, "Visible", tempViewModel, tempViewModel.GetPropertyName(o => o.PromotionCouponHasNextPage));

                // Whenever IsEnableChangePirce changes, the trigger shows or hides the price
                // header to match.
                this.DataTrigger(tempViewModel, tempViewModel.GetPropertyName(o => o.IsEnableChangePirce), () =>
                {
                    //指示是否可以改价
                    if (tempViewModel.IsEnableChangePirce)
                    {
                        this.lblRealPrice.Visible = true;
                    }
                    else
                    {
                        this.lblRealPrice.Visible = false;
                    }

                }, true);
            }
        }

        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only when it is non-null, and only on an
            // explicit dispose.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// The control is a fixed 1024x578 with AutoScaleMode None, so positions are raw pixels.
        /// The search bar takes rows 0 to 90, the header row 90 to 130 and the item panel 130 to
        /// 578, with the paging buttons at x 22 and x 988.
        /// </summary>
        private void InitializeComponent()
        {
            this.mpnlSearch = new FenreLor.Controls.MetroPanel();
            this.mbtnBatch = new FenreLor.Controls.MetroButton();
            this.mbtnSearch = new FenreLor.Controls.MetroButton();
            this.mtxtCode = new FenreLor.Controls.MetroTextBox();
            this.metroLabel1 = new FenreLor.Controls.MetroLabel();
            this.metroLabel2 = new FenreLor.Controls.MetroLabel();
            this.metroLabel3 = new FenreLor.Controls.MetroLabel();
            this.metroLabel5 = new FenreLor.Controls.MetroLabel();
            this.metroPanel1 = new FenreLor.Controls.MetroPanel();
            this.lblRealPrice = new FenreLor.Controls.MetroLabel();
            this.pContent = new FenreLor.Controls.MetroPanel();
            this.btnNext = new FenreLor.Controls.MetroButton();
            this.btnPrevious = new FenreLor.Controls.MetroButton();
            this.mpnlSearch.SuspendLayout();
            this.metroPanel1.SuspendLayout();
            this.SuspendLayout();
            //
            // mpnlSearch
            //
            this.mpnlSearch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.mpnlSearch.AutoSize = true;
            this.mpnlSearch.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(242)))), ((int)(((byte)(242)))));
            this.mpnlSearch.Border = new System.Windows.Forms.Padding(0);
            this.mpnlSearch.Controls.Add(this.mbtnBatch);
            this.mpnlSearch.Controls.Add(this.mbtnSearch);
            this.mpnlSearch.Controls.Add(this.mtxtCode);
            this.mpnlSearch.Location = new System.Drawing.Point(0, 0);
            this.mpnlSearch.Name = "mpnlSearch";
            this.mpnlSearch.Size = new System.Drawing.Size(1024, 90);
            this.mpnlSearch.Style = "SubheadAccentColor2";
            this.mpnlSearch.TabIndex = 9;
            this.mpnlSearch.UseSelectable = true;
            //
            // mbtnBatch
            //
            this.mbtnBatch.Border = new System.Windows.Forms.Padding(1);
            this.mbtnBatch.EnableSelectable = true;
            this.mbtnBatch.Font = new System.Drawing.Font("微软雅黑", 16, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.mbtnBatch.FullImage = null;
            this.mbtnBatch.Icon = null;
            this.mbtnBatch.IconAlign = null;
            this.mbtnBatch.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.mbtnBatch.Location = new System.Drawing.Point(902, 25);
            this.mbtnBatch.Name = "mbtnBatch";
            this.mbtnBatch.Radius = -1;
            this.mbtnBatch.Size = new System.Drawing.Size(60, 40);
            this.mbtnBatch.Style = "WhiteAccentColorSubtext";
            this.mbtnBatch.TabIndex = 4;
            this.mbtnBatch.Text = "批量";
            this.mbtnBatch.UseSelectable = true;
            //
            // mbtnSearch
            //
            this.mbtnSearch.Border = new System.Windows.Forms.Padding(0);
            this.mbtnSearch.EnableSelectable = true;
            this.mbtnSearch.Font = new System.Drawing.Font("微软雅黑", 16, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.mbtnSearch.FullImage = null;
            this.mbtnSearch.Icon = null;
            this.mbtnSearch.IconAlign = null;
            this.mbtnSearch.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.mbtnSearch.Location = new System.Drawing.Point(657, 20);
            this.mbtnSearch.Name = "mbtnSearch";
            this.mbtnSearch.Radius = -1;
            this.mbtnSearch.Size = new System.Drawing.Size(80, 50);
            this.mbtnSearch.Style = "PrimaryHueFixedBorder";
            this.mbtnSearch.TabIndex = 3;
            this.mbtnSearch.Text = "搜索";
            this.mbtnSearch.UseSelectable = true;
            //
            // mtxtCode
            //
            this.mtxtCode.AutoSelectAllText = true;
            this.mtxtCode.Border = new System.Windows.Forms.Padding(1);
            this.mtxtCode.Font = new System.Drawing.Font("微软雅黑", 16, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.mtxtCode.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.mtxtCode.Lines = new string[0];
            this.mtxtCode.Location = new System.Drawing.Point(287, 20);
            this.mtxtCode.MaxLength = 32767;
            this.mtxtCode.Name = "mtxtCode";
            this.mtxtCode.Padding = new System.Windows.Forms.Padding(14, 13, 1, 0);
            this.mtxtCode.PasswordChar = '\0';
            this.mtxtCode.PromptText = "输入或扫描礼券/代金券券号";
            this.mtxtCode.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.mtxtCode.SelectedText = "";
            this.mtxtCode.SelectionStart = 0;
            this.mtxtCode.Size = new System.Drawing.Size(370, 50);
            this.mtxtCode.Style = "WhiteAccentColorSubtext";
            this.mtxtCode.TabIndex = 2;
            this.mtxtCode.UseSelectable = true;
            //
            // metroLabel1
            //
            this.metroLabel1.AutoSize = true;
            this.metroLabel1.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel1.Font = new System.Drawing.Font("微软雅黑", 16, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.metroLabel1.Icon = null;
            this.metroLabel1.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel1.Location = new System.Drawing.Point(10, 8);
            this.metroLabel1.Name = "metroLabel1";
            this.metroLabel1.Size = new System.Drawing.Size(32, 21);
            this.metroLabel1.Style = "WhiteAccentColorSubtext";
            this.metroLabel1.TabIndex = 2;
            this.metroLabel1.Text = "券号";
            //
            // metroLabel2
            //
            this.metroLabel2.AutoSize = true;
            this.metroLabel2.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel2.Font = new System.Drawing.Font("微软雅黑", 16, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.metroLabel2.Icon = null;
            this.metroLabel2.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel2.Location = new System.Drawing.Point(490, 8);
            this.metroLabel2.Name = "metroLabel2";
            this.metroLabel2.Size = new System.Drawing.Size(48, 21);
            this.metroLabel2.Style = "WhiteAccentColorSubtext";
            this.metroLabel2.TabIndex = 3;
            this.metroLabel2.Text = "有效期";
            //
            // metroLabel3
            //
            this.metroLabel3.AutoSize = true;
            this.metroLabel3.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel3.Font = new System.Drawing.Font("微软雅黑", 16, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.metroLabel3.Icon = null;
            this.metroLabel3.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel3.Location = new System.Drawing.Point(235, 8);
            this.metroLabel3.Name = "metroLabel3";
            this.metroLabel3.Size = new System.Drawing.Size(32, 21);
            this.metroLabel3.Style = "WhiteAccentColorSubtext";
            this.metroLabel3.TabIndex = 4;
            this.metroLabel3.Text = "名称";
            //
            // metroLabel5
            //
            this.metroLabel5.AutoSize = true;
            this.metroLabel5.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel5.Font = new System.Drawing.Font("微软雅黑", 16, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.metroLabel5.Icon = null;
            this.metroLabel5.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel5.Location = new System.Drawing.Point(712, 8);
            this.metroLabel5.Name = "metroLabel5";
            this.metroLabel5.Size = new System.Drawing.Size(48, 21);
            this.metroLabel5.Style = "WhiteAccentColorSubtext";
            this.metroLabel5.TabIndex = 6;
            this.metroLabel5.Text = "原售价";
            this.metroLabel5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            //
            // metroPanel1
            //
            this.metroPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.metroPanel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.metroPanel1.Border = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.metroPanel1.Controls.Add(this.lblRealPrice);
            this.metroPanel1.Controls.Add(this.metroLabel5);
            this.metroPanel1.Controls.Add(this.metroLabel3);
            this.metroPanel1.Controls.Add(this.metroLabel2);
            this.metroPanel1.Controls.Add(this.metroLabel1);
            this.metroPanel1.Location = new System.Drawing.Point(62, 90);
            this.metroPanel1.Name = "metroPanel1";
            this.metroPanel1.Size = new System.Drawing.Size(900, 40);
            this.metroPanel1.Style = "WhiteAccentColor";
            this.metroPanel1.TabIndex = 11;
            this.metroPanel1.UseSelectable = true;
            //
            // lblRealPrice
            //
            this.lblRealPrice.AutoSize = true;
            this.lblRealPrice.Border = new System.Windows.Forms.Padding(0);
            this.lblRealPrice.Font = new System.Drawing.Font("微软雅黑", 16, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.lblRealPrice.Icon = null;
            this.lblRealPrice.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblRealPrice.Location = new System.Drawing.Point(827, 8);
            this.lblRealPrice.Name = "lblRealPrice";
            this.lblRealPrice.Size = new System.Drawing.Size(32, 21);
            this.lblRealPrice.Style = "WhiteAccentColorSubtext";
            this.lblRealPrice.TabIndex = 7;
            this.lblRealPrice.Text = "售价";
            this.lblRealPrice.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            //
            // pContent
            //
            this.pContent.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.pContent.Border = new System.Windows.Forms.Padding(0);
            this.pContent.Location = new System.Drawing.Point(62, 130);
            this.pContent.Name = "pContent";
            this.pContent.Size = new System.Drawing.Size(900, 448);
            this.pContent.Style = "WhiteAccentColor";
            this.pContent.TabIndex = 17;
            this.pContent.UseSelectable = true;
            //
            // btnNext
            //
            this.btnNext.Border = new System.Windows.Forms.Padding(0);
            this.btnNext.EnableSelectable = true;
            this.btnNext.FullImage = null;
            this.btnNext.Icon = null;
            this.btnNext.IconAlign = null;
            this.btnNext.IconRectangle = new System.Drawing.Rectangle(0, 0, 16, 52);
            this.btnNext.Location = new System.Drawing.Point(988, 329);
            this.btnNext.Name = "btnNext";
            this.btnNext.Radius = -1;
            this.btnNext.Size = new System.Drawing.Size(16, 52);
            this.btnNext.Style = "";
            this.btnNext.TabIndex = 19;
            this.btnNext.UseSelectable = true;
            //
            // btnPrevious
            //
            this.btnPrevious.Border = new System.Windows.Forms.Padding(0);
            this.btnPrevious.EnableSelectable = true;
            this.btnPrevious.Font = new System.Drawing.Font("微软雅黑", 16, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnPrevious.FullImage = null;
            this.btnPrevious.Icon = null;
            this.btnPrevious.IconAlign = null;
            this.btnPrevious.IconRectangle = new System.Drawing.Rectangle(0, 0, 16, 52);
            this.btnPrevious.Location = new System.Drawing.Point(22, 329);
            this.btnPrevious.Name = "btnPrevious";
            this.btnPrevious.Radius = -1;
            this.btnPrevious.Size = new System.Drawing.Size(16, 52);
            this.btnPrevious.Style = "";
            this.btnPrevious.TabIndex = 18;
            this.btnPrevious.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.btnPrevious.UseSelectable = true;
            //
            // PromotionCouponSingleView
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnPrevious);
            this.Controls.Add(this.pContent);
            this.Controls.Add(this.metroPanel1);
            this.Controls.Add(this.mpnlSearch);
            this.Name = "PromotionCouponSingleView";
            this.Size = new System.Drawing.Size(1024, 578);
            this.Style = "WhiteAccentColor";
            this.mpnlSearch.ResumeLayout(false);
            this.metroPanel1.ResumeLayout(false);
            this.metroPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
