/*
 * Builds a fixed-size touch screen for picking a gift package: a search strip with keyword box and
 * button, a header row, a content panel filled with item views, and previous/next page arrows. The
 * constructor creates the controls, overwrites their designer fonts and texts with localized
 * values, then loads the arrow icons. ViewBinding then connects the controls to a
 * GiftPackageViewModel for items, paging, name, price, keywords and search. A searchFocused flag,
 * set on layout and cleared on hide, gives the search box focus once per showing.
 */
using System.ComponentModel;
using System.Drawing;
using System.Security.Policy;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Domain.Objects;
using FenreLor.Controls;
using PosTouch.ViewModels;
using PosTouch.ViewModels.GiftPackage;

namespace PosTouch.Views.ChildViews.GiftPackage
{
    /// <summary>
    /// 礼品包视图
    /// </summary>
    public class GiftPackageContentView : MetroUserControl, IWinFormLayout, IWinFormView
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public GiftPackageContentView()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates the controls this method touches; run
            // earlier, the fields would still be null.
            this.UpdateLocalize();
            // The designer code leaves Icon null on both arrows, so the images are attached here;
            // the 16x52 IconRectangle set there matches the button size.
            this.btnPrevious.Icon = ResourceManager.GetImageWithDefaultResources("Images.leftPage.png");
            this.btnNext.Icon = ResourceManager.GetImageWithDefaultResources("Images.rightPage.png");
        }

        /// <summary>
        /// Every font family name is passed through Localize as well as the texts, so a locale can
        /// swap the typeface along with the wording.
        /// </summary>
        private void UpdateLocalize()
        {
            this.btnSearch.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnSearch.Text = "搜索".Localize();
            this.txtNumber.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            // The prompt is real text, not a placeholder, so OnLayout selects it all and the first
            // keystroke replaces it.
            this.txtNumber.Lines = new string[]
            {
                "输入礼品包名称搜索礼品包".Localize()
            };
            this.txtNumber.Text = "输入礼品包名称搜索礼品包".Localize();
            this.lblName.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblName.Text = "礼品包名称".Localize();
            this.lblPrice.Font = new System.Drawing.Font("微软雅黑".Localize(), 26F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel1.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel1.Text = "选择礼品包：".Localize();
            this.btnPrevious.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            // The trailing byte is the GDI character set; 134 is the GB2312 set.
            this.metroLabel5.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.metroLabel5.Text = "导购员".Localize();
            this.metroLabel3.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.metroLabel3.Text = "礼品包详情".Localize();
            this.metroLabel4.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.metroLabel4.Text = "售价".Localize();
            this.metroLabel6.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.metroLabel6.Text = "礼品包名称".Localize();
        }
        #region UI事件

        /// <summary>
        /// True once the search box has taken focus during the current showing of the view.
        /// </summary>
        private bool searchFocused;

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            // OnLayout runs on every layout pass, so the search box only takes focus and selects
            // all on the first pass after the view is shown.
            if (this.searchFocused || !this.txtNumber.Focus())
            {
                // When Focus() returns false, for example before the box can take focus, the flag
                // stays false and a later layout pass tries again.
                return;
            }
            this.searchFocused = true;
            this.txtNumber.SelectAll();
        }

        protected override void OnVisibleChanged(System.EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (!this.Visible)
            {
                // Resetting on hide makes the next showing focus and select the search text again.
                this.searchFocused = false;
            }
        }

        #endregion
        /// <summary>
        /// 视图定位器
        /// </summary>
        public IViewLocator ViewLocator { get; set; }

        /// <summary>
        /// 当前视图所属页面
        /// </summary>
        public IWinFormPage CurrentPage { get; set; }

        /// <summary>
        /// 注册布局
        /// </summary>
        public void RegisterAreas()
        {
        }

        /// <summary>
        /// 渲染布局
        /// </summary>
        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {
        }
        #region IView接口实现


        /// <summary>
        /// 视图绑定
        /// </summary>
        public void ViewBinding(object viewModel)
        {
            // A null model, or one of any type other than GiftPackageViewModel, leaves the view
            // unbound.
            if (viewModel == null)
            {
                return;
            }
            if (viewModel is GiftPackageViewModel)
            {
                var vm= viewModel as GiftPackageViewModel;

                // pContent gets one GiftPackageItemView for each GiftPackageItemViewModel in
                // Items.
                this.CreateItemsBinding<GiftPackageItemView, GiftPackageViewModel, GiftPackageItemViewModel>(pContent, vm, o => o.Items, true);

                this.CreateEventBinding(btnPrevious, ControlEventSource.Click, vm.PreviousPageCommand);
                this.CreateEventBinding(btnNext, ControlEventSource.Click, vm.NextPageCommand);
                // The arrows are hidden rather than disabled, so on page one only btnNext shows,
                // and only while HasNextPage is true.
                this.CreateBinding(btnPrevious, "Visible", vm, vm.GetPropertyName(o => o.IsNotFirstPage));
                this.CreateBinding(btnNext, "Visible", vm, vm.GetPropertyName(o => o.HasNextPage));

                this.CreateBinding(lblName, "text", vm, vm.GetPropertyName(o => o.Name));
                this.CreateBinding(lblPrice, "text", vm, vm.GetPropertyName(o => o.Price));

                // OnPropertyChanged pushes each keystroke into Keywords, so SearchCommand reads
                // the current text even if focus never leaves the box.
                this.CreateBinding(txtNumber, "text", vm, vm.GetPropertyName(o => o.Keywords), false, DataSourceUpdateMode.OnPropertyChanged, string.Empty, string.Empty);

                this.CreateEventBinding(btnSearch, ControlEventSource.Click, vm.SearchCommand);
            }
        }

        /// <summary>
        /// Forwards to Control.Name so the view framework sees the name the designer assigns,
        /// "GiftPackageContentView".
        /// </summary>
        string IWinFormView.Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }
        #endregion

        #region 组件设计器生成的代码

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never creates a container, so components stays null; child
            // controls are disposed through base.Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout is absolute at 1024x578 with AutoScaleMode None: search strip at y 0–140, header
        /// row at 140–180, content at 180–578, and the 900-wide content and header start at x 62,
        /// ending at 962, leaving room for the arrows at x 22 and x 988.
        /// </summary>
        private void InitializeComponent()
        {
            this.mpnlSearch = new FenreLor.Controls.MetroPanel();
            this.btnSearch = new FenreLor.Controls.MetroButton();
            this.txtNumber = new FenreLor.Controls.MetroTextBox();
            this.lblName = new FenreLor.Controls.MetroLabel();
            this.lblPrice = new FenreLor.Controls.MetroLabel();
            this.metroLabel1 = new FenreLor.Controls.MetroLabel();
            this.pContent = new FenreLor.Controls.MetroPanel();
            this.btnPrevious = new FenreLor.Controls.MetroButton();
            this.btnNext = new FenreLor.Controls.MetroButton();
            this.metroPanel1 = new FenreLor.Controls.MetroPanel();
            this.metroLabel5 = new FenreLor.Controls.MetroLabel();
            this.metroLabel3 = new FenreLor.Controls.MetroLabel();
            this.metroLabel4 = new FenreLor.Controls.MetroLabel();
            this.metroLabel6 = new FenreLor.Controls.MetroLabel();
            this.mpnlSearch.SuspendLayout();
            this.metroPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // mpnlSearch
            // 
            this.mpnlSearch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.mpnlSearch.AutoSize = true;
            this.mpnlSearch.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.mpnlSearch.Border = new System.Windows.Forms.Padding(0);
            this.mpnlSearch.Controls.Add(this.btnSearch);
            this.mpnlSearch.Controls.Add(this.txtNumber);
            this.mpnlSearch.Controls.Add(this.lblName);
            this.mpnlSearch.Controls.Add(this.lblPrice);
            this.mpnlSearch.Controls.Add(this.metroLabel1);
            this.mpnlSearch.UseSelectable = true;
            this.mpnlSearch.Location = new System.Drawing.Point(0, 0);
            this.mpnlSearch.Name = "mpnlSearch";
            this.mpnlSearch.Size = new System.Drawing.Size(1024, 140);
            this.mpnlSearch.Style = "WhiteAccentColor";
            this.mpnlSearch.TabIndex = 11;
            this.mpnlSearch.UseSelectable = true;
            // 
            // btnSearch
            // 
            this.btnSearch.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnSearch.Border = new System.Windows.Forms.Padding(1);
            this.btnSearch.EnableSelectable = true;
            this.btnSearch.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnSearch.FullImage = null;
            this.btnSearch.Icon = null;
            this.btnSearch.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.btnSearch.Location = new System.Drawing.Point(881, 47);
            this.btnSearch.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Radius = -1;
            this.btnSearch.Size = new System.Drawing.Size(80, 50);
            this.btnSearch.Style = "WhiteAccentColorWeakText";
            this.btnSearch.TabIndex = 14;
            this.btnSearch.Text = "搜索";
            this.btnSearch.UseSelectable = true;
            // 
            // txtNumber
            // 
            this.txtNumber.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.txtNumber.Border = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.txtNumber.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtNumber.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.txtNumber.Lines = new string[] {
        "输入礼品包名称搜索礼品包"};
            this.txtNumber.Location = new System.Drawing.Point(629, 47);
            this.txtNumber.Margin = new System.Windows.Forms.Padding(0);
            this.txtNumber.MaxLength = 32767;
            this.txtNumber.Name = "txtNumber";
            this.txtNumber.Padding = new System.Windows.Forms.Padding(14, 14, 0, 0);
            this.txtNumber.PasswordChar = '\0';
            this.txtNumber.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txtNumber.SelectedText = "";
            this.txtNumber.Size = new System.Drawing.Size(252, 50);
            this.txtNumber.Style = "WhiteAccentColorImportantText";
            this.txtNumber.TabIndex = 13;
            this.txtNumber.Text = "输入礼品包名称搜索礼品包";
            this.txtNumber.UseSelectable = true;
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Border = new System.Windows.Forms.Padding(0);
            this.lblName.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblName.Icon = null;
            this.lblName.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblName.Location = new System.Drawing.Point(222, 68);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(80, 21);
            this.lblName.Style = "WhiteAccentColor";
            this.lblName.TabIndex = 4;
            this.lblName.Text = "礼品包名称";
            // 
            // lblPrice
            // 
            this.lblPrice.AutoSize = true;
            this.lblPrice.Border = new System.Windows.Forms.Padding(0);
            this.lblPrice.Font = new System.Drawing.Font("微软雅黑", 26F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblPrice.Icon = null;
            this.lblPrice.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblPrice.Location = new System.Drawing.Point(87, 62);
            this.lblPrice.Name = "lblPrice";
            this.lblPrice.Size = new System.Drawing.Size(82, 35);
            this.lblPrice.Style = "WhiteAccentColorWarningText";
            this.lblPrice.TabIndex = 3;
            this.lblPrice.Text = "￥0.00";
            // 
            // metroLabel1
            // 
            this.metroLabel1.AutoSize = true;
            this.metroLabel1.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel1.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel1.Icon = null;
            this.metroLabel1.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel1.Location = new System.Drawing.Point(87, 27);
            this.metroLabel1.Name = "metroLabel1";
            this.metroLabel1.Size = new System.Drawing.Size(96, 21);
            this.metroLabel1.Style = "WhiteAccentColor";
            this.metroLabel1.TabIndex = 2;
            this.metroLabel1.Text = "选择礼品包：";
            // 
            // pContent
            // 
            this.pContent.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.pContent.Border = new System.Windows.Forms.Padding(0);
            this.pContent.UseSelectable = true;
            this.pContent.Location = new System.Drawing.Point(62, 180);
            this.pContent.Name = "pContent";
            this.pContent.Size = new System.Drawing.Size(900, 398);
            this.pContent.Style = "WhiteAccentColor";
            this.pContent.TabIndex = 14;
            this.pContent.UseSelectable = true;
            // 
            // btnPrevious
            // 
            this.btnPrevious.Border = new System.Windows.Forms.Padding(0);
            this.btnPrevious.EnableSelectable = true;
            this.btnPrevious.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnPrevious.FullImage = null;
            this.btnPrevious.Icon = null;
            this.btnPrevious.IconRectangle = new System.Drawing.Rectangle(0, 0, 16, 52);
            this.btnPrevious.Location = new System.Drawing.Point(22, 329);
            this.btnPrevious.Name = "btnPrevious";
            this.btnPrevious.Radius = -1;
            this.btnPrevious.Size = new System.Drawing.Size(16, 52);
            this.btnPrevious.Style = "";
            this.btnPrevious.TabIndex = 15;
            this.btnPrevious.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.btnPrevious.UseSelectable = true;
            // 
            // btnNext
            // 
            this.btnNext.Border = new System.Windows.Forms.Padding(0);
            this.btnNext.EnableSelectable = true;
            this.btnNext.FullImage = null;
            this.btnNext.Icon = null;
            this.btnNext.IconRectangle = new System.Drawing.Rectangle(0, 0, 16, 52);
            this.btnNext.Location = new System.Drawing.Point(988, 329);
            this.btnNext.Name = "btnNext";
            this.btnNext.Radius = -1;
            this.btnNext.Size = new System.Drawing.Size(16, 52);
            this.btnNext.Style = "";
            this.btnNext.TabIndex = 16;
            this.btnNext.UseSelectable = true;
            // 
            // metroPanel1
            // 
            this.metroPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.metroPanel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.metroPanel1.Border = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.metroPanel1.Controls.Add(this.metroLabel5);
            this.metroPanel1.Controls.Add(this.metroLabel3);
            this.metroPanel1.Controls.Add(this.metroLabel4);
            this.metroPanel1.Controls.Add(this.metroLabel6);
            this.metroPanel1.UseSelectable = true;
            this.metroPanel1.Location = new System.Drawing.Point(62, 140);
            this.metroPanel1.Name = "metroPanel1";
            this.metroPanel1.Size = new System.Drawing.Size(900, 40);
            this.metroPanel1.Style = "WhiteAccentColor";
            this.metroPanel1.TabIndex = 17;
            this.metroPanel1.UseSelectable = true;
            // 
            // metroLabel5
            // 
            this.metroLabel5.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel5.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.metroLabel5.Icon = null;
            this.metroLabel5.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel5.Location = new System.Drawing.Point(786, 8);
            this.metroLabel5.Name = "metroLabel5";
            this.metroLabel5.Size = new System.Drawing.Size(61, 21);
            this.metroLabel5.Style = "WhiteAccentColorSubtext";
            this.metroLabel5.TabIndex = 6;
            this.metroLabel5.Text = "导购员";
            this.metroLabel5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // metroLabel3
            // 
            this.metroLabel3.AutoSize = true;
            this.metroLabel3.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel3.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.metroLabel3.Icon = null;
            this.metroLabel3.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel3.Location = new System.Drawing.Point(310, 8);
            this.metroLabel3.Name = "metroLabel3";
            this.metroLabel3.Size = new System.Drawing.Size(80, 21);
            this.metroLabel3.Style = "WhiteAccentColorSubtext";
            this.metroLabel3.TabIndex = 4;
            this.metroLabel3.Text = "礼品包详情";
            // 
            // metroLabel4
            // 
            this.metroLabel4.AutoSize = true;
            this.metroLabel4.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel4.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.metroLabel4.Icon = null;
            this.metroLabel4.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel4.Location = new System.Drawing.Point(680, 8);
            this.metroLabel4.Name = "metroLabel4";
            this.metroLabel4.Size = new System.Drawing.Size(32, 21);
            this.metroLabel4.Style = "WhiteAccentColorSubtext";
            this.metroLabel4.TabIndex = 3;
            this.metroLabel4.Text = "售价";
            // 
            // metroLabel6
            // 
            this.metroLabel6.AutoSize = true;
            this.metroLabel6.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel6.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.metroLabel6.Icon = null;
            this.metroLabel6.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel6.Location = new System.Drawing.Point(10, 8);
            this.metroLabel6.Name = "metroLabel6";
            this.metroLabel6.Size = new System.Drawing.Size(80, 21);
            this.metroLabel6.Style = "WhiteAccentColorSubtext";
            this.metroLabel6.TabIndex = 2;
            this.metroLabel6.Text = "礼品包名称";
            // 
            // GiftPackageContentView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.metroPanel1);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnPrevious);
            this.Controls.Add(this.pContent);
            this.Controls.Add(this.mpnlSearch);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "GiftPackageContentView";
            this.Size = new System.Drawing.Size(1024, 578);
            this.Style = "WhiteAccentColor";
            this.mpnlSearch.ResumeLayout(false);
            this.mpnlSearch.PerformLayout();
            this.metroPanel1.ResumeLayout(false);
            this.metroPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// All of these are created only in InitializeComponent; UpdateLocalize and ViewBinding
        /// rely on that having run.
        /// </summary>
        private FenreLor.Controls.MetroPanel mpnlSearch;
        private FenreLor.Controls.MetroPanel pContent;
        private FenreLor.Controls.MetroButton btnPrevious;
        private FenreLor.Controls.MetroButton btnNext;
        private FenreLor.Controls.MetroPanel metroPanel1;
        private FenreLor.Controls.MetroLabel metroLabel5;
        private FenreLor.Controls.MetroLabel metroLabel3;
        private FenreLor.Controls.MetroLabel metroLabel4;
        private FenreLor.Controls.MetroLabel metroLabel6;
        private FenreLor.Controls.MetroLabel metroLabel1;
        private FenreLor.Controls.MetroLabel lblPrice;
        private FenreLor.Controls.MetroLabel lblName;
        /// <summary>
        /// Holds the search keywords bound to the view model's Keywords property.
        /// </summary>
        private FenreLor.Controls.MetroTextBox txtNumber;
        private FenreLor.Controls.MetroButton btnSearch;
    }
}
