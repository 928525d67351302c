/*
 * Shows a panel of extra product settings (unit, member discount, member price, points, tag
 * printing and two pick lists) and ties it to a ProductEditorForFreshViewModel. The constructor
 * builds the controls, then re-applies fonts and texts through Localize. A caller must then call
 * ViewBinding: the combo box and price box get data bindings, and the two flow panels are filled
 * from the view model's select lists. Clicks on the buttons and panels go to view-model commands.
 * DataTriggers react to property changes by swapping toggle icons, resizing the discount cell and
 * enabling the unit combo box.
 */
using FenreLor.Controls;
using PeltaLin;
using PosTouch.ViewModels.Products.ProductEditor;
using PeltaLin.ProductModule.ViewModels;
using PeltaLin.Infrastructure.Extensions;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PeltaLin.Domain.Objects;

namespace PosTouch.Views.ChildViews.Products.ProductEditor.ProductEditorCateringView
{
    /// <summary>
    /// An auto-sizing MetroPanel that implements IWinFormView, so a page can pass it a view model
    /// through ViewBinding.
    /// </summary>
    public class ProductEditorCateringExpandView : MetroPanel, IWinFormView
    {
        /// <summary>
        /// Holds cobUnit as a child control. labCustomerDiscount, labCustomerPrice, metroLabel18
        /// and metroLabel19 likewise hold the toggle buttons and price box, so these labels act as
        /// bordered cells.
        /// </summary>
        private MetroLabel metroLabel1;
        private MetroComboBox cobUnit;
        private MetroLabel metroLabel14;
        private MetroButton btnIsCustomerDiscount;
        /// <summary>
        /// Has no text of its own; its width is changed at run time by the member-discount trigger
        /// in ViewBinding.
        /// </summary>
        private MetroLabel labCustomerDiscount;
        private MetroTextBox txtCustomerPrice;
        private MetroLabel labCustomerPrice;
        private MetroLabel metroLabel18;
        private MetroButton btnIsCustomerIntegral;
        private MetroLabel metroLabel16;
        private MetroLabel metroLabel19;
        private MetroButton btnIsPrintTag;
        private MetroLabel metroLabel15;
        private MetroLabel metroLabel2;
        private MetroLabel metroLabel4;
        private MetroLabel metroLabel11;
        private MetroFlowLayoutPanel pPrintTagContent;
        private MetroButton btnAddPrintTag;
        private MetroButton btnAddAttributeGroup;
        private MetroFlowLayoutPanel pAttributeGroup;

        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public ProductEditorCateringExpandView()
        {
            // UpdateLocalize must run after InitializeComponent because it writes to controls
            // created there; reversed, every field would still be null.
            InitializeComponent();
            UpdateLocalize();
        }

        /// <summary>
        /// 计算界面多语言字体
        /// </summary>
        private void UpdateLocalize()
        {
            // The font family name is also passed through Localize, so a language can swap the
            // face. The pixel unit keeps sizes fixed in pixels, matching the designer values.
            metroLabel1.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            metroLabel1.Text = "主单位".Localize();

            cobUnit.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);

            metroLabel14.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            metroLabel14.Text = "会员折扣".Localize();

            txtCustomerPrice.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);

            labCustomerPrice.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            labCustomerPrice.Text = "会员价".Localize();

            metroLabel16.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            metroLabel16.Text = "打印标签".Localize();

            // This label keeps the 12-pixel size set in the designer, smaller than the 14 used
            // elsewhere.
            metroLabel19.Font = new System.Drawing.Font("微软雅黑".Localize(), 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);

            metroLabel15.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            metroLabel15.Text = "会员积分".Localize();

            metroLabel2.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            metroLabel2.Text = "选择厨打".Localize();

            metroLabel4.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            metroLabel4.Text = "口味组".Localize();

            metroLabel11.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            metroLabel11.Text = "拓展信息".Localize();

            // The two add buttons show a "+" glyph at 26 pixels in a different face, as in the
            // designer.
            btnAddPrintTag.Font = new System.Drawing.Font("宋体".Localize(), 26F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            btnAddAttributeGroup.Font = new System.Drawing.Font("宋体".Localize(), 26F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on explicit disposal; the base call always
            // runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region IView 成员

        public IWinFormPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }


        /// <summary>
        /// Icon for the on state of the three toggle buttons, fetched from the resource manager on
        /// each get.
        /// </summary>
        Image SelectedImage
        {
            get
            {
                return PeltaLin.Domain.Objects.ResourceManager.GetImageWithDefaultResources("Images.EnableForTrue.png");
            }
        }

        /// <summary>
        /// Icon for the off state, paired with SelectedImage by each DataTrigger below.
        /// </summary>
        Image NoSelectedImage
        {
            get
            {
                return PeltaLin.Domain.Objects.ResourceManager.GetImageWithDefaultResources("Images.EnableForFalse.png");
            }
        }

        /// <summary>
        /// Anything other than a ProductEditorForFreshViewModel, including null, leaves the view
        /// unbound.
        /// </summary>
        public void ViewBinding(object viewModel)
        {
            if (viewModel != null && viewModel is ProductEditorForFreshViewModel)
            {
                ProductEditorForFreshViewModel tempViewModel = viewModel as ProductEditorForFreshViewModel;

                // DataSource is set before ValueMember and DisplayMember, which must name the
                // "uid" and "name" properties of each unit item.
                cobUnit.DataSource = tempViewModel.Units;
                cobUnit.ValueMember = "uid";
                cobUnit.DisplayMember = "name";
                // The selected uid is written back to UnitUid, so picking a unit changes the view
                // model.
                this.CreateBinding(cobUnit, "SelectedValue", tempViewModel, tempViewModel.GetPropertyName(o => o.UnitUid));

                // With OnValidation, the price reaches CustomerPrice when the box is validated,
                // not on each keystroke. Both patterns prefix the yen sign; as .NET custom
                // formats, "0.##" shows 12.50 as ¥12.5.
                this.CreateBinding(txtCustomerPrice, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.CustomerPrice), true,
                                                  DataSourceUpdateMode.OnValidation, "¥0", "¥0.##");

                // Each entry of the tag list becomes a ProdctEditorSelectItemView inside
                // pPrintTagContent.
                this.CreateItemsBinding<ProdctEditorSelectItemView, ProductEditorForFreshViewModel, ProductEditorPringTagViewModel>
                    (pPrintTagContent, tempViewModel, o => o.ProductEditorPringTagSelectList, true);

                // The attribute-package list is shown the same way in pAttributeGroup.
                this.CreateItemsBinding<ProdctEditorSelectItemView, ProductEditorForFreshViewModel, ProductEditorAttributePackageViewModel>
                    (pAttributeGroup, tempViewModel, o => o.ProductEditorAttributePackageSelectList, true);

                // These toggles only run commands. The icon changes only after the matching
                // view-model property changes and its DataTrigger fires.
                this.CreateEventBinding(btnIsCustomerDiscount, ControlEventSource.Click, tempViewModel.CustomerDiscountCommand);
                this.CreateEventBinding(btnIsCustomerIntegral, ControlEventSource.Click, tempViewModel.CustomerIntegralCommand);
                this.CreateEventBinding(btnIsPrintTag, ControlEventSource.Click, tempViewModel.PrintTagCommand);

                // A click on the panel or on its "+" button opens the same print-tag dialog.
                this.CreateEventBinding(pPrintTagContent, ControlEventSource.Click, tempViewModel.ShowDialogPrintTagCommand);
                this.CreateEventBinding(btnAddPrintTag, ControlEventSource.Click, tempViewModel.ShowDialogPrintTagCommand);

                // The attribute-group panel and its "+" button likewise share one command.
                this.CreateEventBinding(pAttributeGroup, ControlEventSource.Click, tempViewModel.ShowProductEditorAttributePackageCommand);
                this.CreateEventBinding(btnAddAttributeGroup, ControlEventSource.Click, tempViewModel.ShowProductEditorAttributePackageCommand);

                // When the member discount is on, the discount cell grows over the price cell. It
                // starts at x=100 with width 493, so it spans 100–593 and covers labCustomerPrice
                // (308–591), which is also hidden.
                this.DataTrigger(tempViewModel, tempViewModel.GetPropertyName(o => o.IsCustomerDiscount), m => m.IsCustomerDiscount, () =>
                {
                    btnIsCustomerDiscount.Icon = SelectedImage;
                    labCustomerDiscount.Width = 493;
                    labCustomerPrice.Visible = false;
                },
                    () =>
                    {
                        // Restores the designer width 205 (100–305), leaving the gap before
                        // labCustomerPrice at 308, which is shown again.
                        labCustomerDiscount.Width = 205;
                        labCustomerPrice.Visible = true;
                        btnIsCustomerDiscount.Icon = NoSelectedImage;
                    }, true);


                this.DataTrigger(tempViewModel, tempViewModel.GetPropertyName(o => o.IsCustomerIntegral), m => m.IsCustomerIntegral, () =>
                {
                    btnIsCustomerIntegral.Icon = SelectedImage;
                }, () =>
                {
                    btnIsCustomerIntegral.Icon = NoSelectedImage;
                }, true);
                this.DataTrigger(tempViewModel, tempViewModel.GetPropertyName(o => o.IsPrintTag), m => m.IsPrintTag, () =>
                {
                    btnIsPrintTag.Icon = SelectedImage;
                }, () =>
                {
                    btnIsPrintTag.Icon = NoSelectedImage;
                }, true);

                // The unit can be chosen only while IsAddNewProduct is true; for an existing
                // product the combo box is disabled.
                this.DataTrigger(tempViewModel, tempViewModel.GetPropertyName(o => o.IsAddNewProduct), () =>
                {
                    cobUnit.Enabled = tempViewModel.IsAddNewProduct;
                }, true);

                this.DataTrigger(tempViewModel, tempViewModel.GetPropertyName(o => o.UnitUid), () =>
                {
                    // Only a positive uid is pushed to the combo box; zero or a negative value
                    // leaves the current selection unchanged.
                    if (tempViewModel.UnitUid > 0)
                        cobUnit.SelectedValue = tempViewModel.UnitUid;
                }, true);
            }
        }

        #endregion

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.metroLabel1 = new FenreLor.Controls.MetroLabel();
            this.cobUnit = new FenreLor.Controls.MetroComboBox();
            this.metroLabel14 = new FenreLor.Controls.MetroLabel();
            this.btnIsCustomerDiscount = new FenreLor.Controls.MetroButton();
            this.labCustomerDiscount = new FenreLor.Controls.MetroLabel();
            this.txtCustomerPrice = new FenreLor.Controls.MetroTextBox();
            this.labCustomerPrice = new FenreLor.Controls.MetroLabel();
            this.metroLabel18 = new FenreLor.Controls.MetroLabel();
            this.btnIsCustomerIntegral = new FenreLor.Controls.MetroButton();
            this.metroLabel16 = new FenreLor.Controls.MetroLabel();
            this.metroLabel19 = new FenreLor.Controls.MetroLabel();
            this.btnIsPrintTag = new FenreLor.Controls.MetroButton();
            this.metroLabel15 = new FenreLor.Controls.MetroLabel();
            this.metroLabel2 = new FenreLor.Controls.MetroLabel();
            this.metroLabel4 = new FenreLor.Controls.MetroLabel();
            this.metroLabel11 = new FenreLor.Controls.MetroLabel();
            this.pPrintTagContent = new FenreLor.Controls.MetroFlowLayoutPanel();
            this.btnAddPrintTag = new FenreLor.Controls.MetroButton();
            this.btnAddAttributeGroup = new FenreLor.Controls.MetroButton();
            this.pAttributeGroup = new FenreLor.Controls.MetroFlowLayoutPanel();
            this.metroLabel1.SuspendLayout();
            this.labCustomerDiscount.SuspendLayout();
            this.labCustomerPrice.SuspendLayout();
            this.metroLabel18.SuspendLayout();
            this.metroLabel16.SuspendLayout();
            this.metroLabel19.SuspendLayout();
            this.SuspendLayout();
            // 
            // metroLabel1
            // 
            this.metroLabel1.Border = new System.Windows.Forms.Padding(1);
            this.metroLabel1.Controls.Add(this.cobUnit);
            this.metroLabel1.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel1.Icon = null;
            this.metroLabel1.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel1.Location = new System.Drawing.Point(14, 33);
            this.metroLabel1.Name = "metroLabel1";
            this.metroLabel1.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.metroLabel1.Size = new System.Drawing.Size(578, 40);
            this.metroLabel1.Style = "SubheadAccentColor";
            this.metroLabel1.TabIndex = 131;
            this.metroLabel1.Text = "主单位";
            this.metroLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cobUnit
            // 
            this.cobUnit.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.cobUnit.FormattingEnabled = true;
            this.cobUnit.ItemHeight = 34;
            this.cobUnit.ItemStyle = "WhiteAccentColorImportantTextSelected";
            this.cobUnit.Location = new System.Drawing.Point(85, 0);
            this.cobUnit.MaximumSize = new System.Drawing.Size(493, 0);
            this.cobUnit.Name = "cobUnit";
            this.cobUnit.Size = new System.Drawing.Size(493, 40);
            this.cobUnit.Style = "WhiteAccentColorImportantText";
            this.cobUnit.TabIndex = 3;
            this.cobUnit.UseSelectable = true;
            // 
            // metroLabel14
            // 
            this.metroLabel14.Border = new System.Windows.Forms.Padding(1, 1, 0, 1);
            this.metroLabel14.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel14.Icon = null;
            this.metroLabel14.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel14.Location = new System.Drawing.Point(14, 78);
            this.metroLabel14.Name = "metroLabel14";
            this.metroLabel14.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.metroLabel14.Size = new System.Drawing.Size(86, 40);
            this.metroLabel14.Style = "SubheadAccentColor";
            this.metroLabel14.TabIndex = 128;
            this.metroLabel14.Text = "会员折扣";
            this.metroLabel14.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnIsCustomerDiscount
            // 
            this.btnIsCustomerDiscount.Border = new System.Windows.Forms.Padding(0);
            this.btnIsCustomerDiscount.EnableSelectable = true;
            this.btnIsCustomerDiscount.FullImage = null;
            this.btnIsCustomerDiscount.Icon = null;
            this.btnIsCustomerDiscount.IconAlign = null;
            this.btnIsCustomerDiscount.IconRectangle = new System.Drawing.Rectangle(0, 0, 48, 24);
            this.btnIsCustomerDiscount.Location = new System.Drawing.Point(10, 8);
            this.btnIsCustomerDiscount.Name = "btnIsCustomerDiscount";
            this.btnIsCustomerDiscount.Radius = -1;
            this.btnIsCustomerDiscount.Size = new System.Drawing.Size(48, 24);
            this.btnIsCustomerDiscount.Style = "ProductEditorForFreshView.BottomPanel";
            this.btnIsCustomerDiscount.TabIndex = 18;
            this.btnIsCustomerDiscount.UseSelectable = true;
            // 
            // labCustomerDiscount
            // 
            this.labCustomerDiscount.Border = new System.Windows.Forms.Padding(1);
            this.labCustomerDiscount.Controls.Add(this.btnIsCustomerDiscount);
            this.labCustomerDiscount.Icon = null;
            this.labCustomerDiscount.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.labCustomerDiscount.Location = new System.Drawing.Point(100, 78);
            this.labCustomerDiscount.Name = "labCustomerDiscount";
            this.labCustomerDiscount.Size = new System.Drawing.Size(205, 40);
            this.labCustomerDiscount.Style = "WhiteAccentColorImportantText";
            this.labCustomerDiscount.TabIndex = 129;
            // 
            // txtCustomerPrice
            // 
            this.txtCustomerPrice.AutoSelectAllText = true;
            this.txtCustomerPrice.Border = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.txtCustomerPrice.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtCustomerPrice.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.txtCustomerPrice.Lines = new string[0];
            this.txtCustomerPrice.Location = new System.Drawing.Point(85, 1);
            this.txtCustomerPrice.MaxLength = 32767;
            this.txtCustomerPrice.Name = "txtCustomerPrice";
            this.txtCustomerPrice.Padding = new System.Windows.Forms.Padding(12, 10, 0, 0);
            this.txtCustomerPrice.PasswordChar = '\0';
            this.txtCustomerPrice.PromptText = "¥0.00";
            this.txtCustomerPrice.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txtCustomerPrice.SelectedText = "";
            this.txtCustomerPrice.SelectionStart = 0;
            this.txtCustomerPrice.Size = new System.Drawing.Size(196, 38);
            this.txtCustomerPrice.Style = "WhiteAccentColorImportantText";
            this.txtCustomerPrice.TabIndex = 9;
            this.txtCustomerPrice.UseSelectable = true;
            // 
            // labCustomerPrice
            // 
            this.labCustomerPrice.Border = new System.Windows.Forms.Padding(1);
            this.labCustomerPrice.Controls.Add(this.txtCustomerPrice);
            this.labCustomerPrice.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labCustomerPrice.Icon = null;
            this.labCustomerPrice.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.labCustomerPrice.Location = new System.Drawing.Point(308, 78);
            this.labCustomerPrice.Name = "labCustomerPrice";
            this.labCustomerPrice.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.labCustomerPrice.Size = new System.Drawing.Size(283, 40);
            this.labCustomerPrice.Style = "SubheadAccentColor";
            this.labCustomerPrice.TabIndex = 130;
            this.labCustomerPrice.Text = "会员价";
            this.labCustomerPrice.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // metroLabel18
            // 
            this.metroLabel18.Border = new System.Windows.Forms.Padding(1);
            this.metroLabel18.Controls.Add(this.btnIsCustomerIntegral);
            this.metroLabel18.Icon = null;
            this.metroLabel18.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel18.Location = new System.Drawing.Point(100, 123);
            this.metroLabel18.Name = "metroLabel18";
            this.metroLabel18.Size = new System.Drawing.Size(205, 40);
            this.metroLabel18.Style = "WhiteAccentColorImportantText";
            this.metroLabel18.TabIndex = 134;
            // 
            // btnIsCustomerIntegral
            // 
            this.btnIsCustomerIntegral.Border = new System.Windows.Forms.Padding(0);
            this.btnIsCustomerIntegral.EnableSelectable = true;
            this.btnIsCustomerIntegral.FullImage = null;
            this.btnIsCustomerIntegral.Icon = null;
            this.btnIsCustomerIntegral.IconAlign = null;
            this.btnIsCustomerIntegral.IconRectangle = new System.Drawing.Rectangle(0, 0, 48, 24);
            this.btnIsCustomerIntegral.Location = new System.Drawing.Point(10, 8);
            this.btnIsCustomerIntegral.Name = "btnIsCustomerIntegral";
            this.btnIsCustomerIntegral.Radius = -1;
            this.btnIsCustomerIntegral.Size = new System.Drawing.Size(48, 24);
            this.btnIsCustomerIntegral.Style = "ProductEditorForFreshView.BottomPanel";
            this.btnIsCustomerIntegral.TabIndex = 18;
            this.btnIsCustomerIntegral.UseSelectable = true;
            // 
            // metroLabel16
            // 
            this.metroLabel16.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.metroLabel16.Border = new System.Windows.Forms.Padding(1);
            this.metroLabel16.Controls.Add(this.metroLabel19);
            this.metroLabel16.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel16.Icon = null;
            this.metroLabel16.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel16.Location = new System.Drawing.Point(308, 123);
            this.metroLabel16.Name = "metroLabel16";
            this.metroLabel16.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.metroLabel16.Size = new System.Drawing.Size(283, 40);
            this.metroLabel16.Style = "SubheadAccentColor";
            this.metroLabel16.TabIndex = 133;
            this.metroLabel16.Text = "打印标签";
            this.metroLabel16.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // metroLabel19
            // 
            this.metroLabel19.Border = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.metroLabel19.Controls.Add(this.btnIsPrintTag);
            this.metroLabel19.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel19.Icon = null;
            this.metroLabel19.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel19.Location = new System.Drawing.Point(85, 1);
            this.metroLabel19.Name = "metroLabel19";
            this.metroLabel19.Padding = new System.Windows.Forms.Padding(0, 0, 10, 0);
            this.metroLabel19.Size = new System.Drawing.Size(196, 38);
            this.metroLabel19.Style = "ProductEditorForFreshView.ShowTxt";
            this.metroLabel19.TabIndex = 127;
            this.metroLabel19.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnIsPrintTag
            // 
            this.btnIsPrintTag.Border = new System.Windows.Forms.Padding(0);
            this.btnIsPrintTag.EnableSelectable = true;
            this.btnIsPrintTag.FullImage = null;
            this.btnIsPrintTag.Icon = null;
            this.btnIsPrintTag.IconAlign = null;
            this.btnIsPrintTag.IconRectangle = new System.Drawing.Rectangle(0, 0, 48, 24);
            this.btnIsPrintTag.Location = new System.Drawing.Point(10, 8);
            this.btnIsPrintTag.Name = "btnIsPrintTag";
            this.btnIsPrintTag.Radius = -1;
            this.btnIsPrintTag.Size = new System.Drawing.Size(48, 24);
            this.btnIsPrintTag.Style = "ProductEditorForFreshView.BottomPanel";
            this.btnIsPrintTag.TabIndex = 18;
            this.btnIsPrintTag.UseSelectable = true;
            // 
            // metroLabel15
            // 
            this.metroLabel15.Border = new System.Windows.Forms.Padding(1);
            this.metroLabel15.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel15.Icon = null;
            this.metroLabel15.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel15.Location = new System.Drawing.Point(14, 123);
            this.metroLabel15.Name = "metroLabel15";
            this.metroLabel15.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.metroLabel15.Size = new System.Drawing.Size(287, 40);
            this.metroLabel15.Style = "SubheadAccentColor";
            this.metroLabel15.TabIndex = 132;
            this.metroLabel15.Text = "会员积分";
            this.metroLabel15.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // metroLabel2
            // 
            this.metroLabel2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.metroLabel2.Border = new System.Windows.Forms.Padding(1);
            this.metroLabel2.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel2.Icon = null;
            this.metroLabel2.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel2.Location = new System.Drawing.Point(14, 168);
            this.metroLabel2.Name = "metroLabel2";
            this.metroLabel2.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.metroLabel2.Size = new System.Drawing.Size(577, 40);
            this.metroLabel2.Style = "SubheadAccentColor";
            this.metroLabel2.TabIndex = 135;
            this.metroLabel2.Text = "选择厨打";
            this.metroLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // metroLabel4
            // 
            this.metroLabel4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.metroLabel4.Border = new System.Windows.Forms.Padding(1);
            this.metroLabel4.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel4.Icon = null;
            this.metroLabel4.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel4.Location = new System.Drawing.Point(14, 213);
            this.metroLabel4.Name = "metroLabel4";
            this.metroLabel4.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.metroLabel4.Size = new System.Drawing.Size(577, 40);
            this.metroLabel4.Style = "SubheadAccentColor";
            this.metroLabel4.TabIndex = 136;
            this.metroLabel4.Text = "口味组";
            this.metroLabel4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // metroLabel11
            // 
            this.metroLabel11.AutoSize = true;
            this.metroLabel11.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel11.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel11.Icon = null;
            this.metroLabel11.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel11.Location = new System.Drawing.Point(14, 1);
            this.metroLabel11.Name = "metroLabel11";
            this.metroLabel11.Size = new System.Drawing.Size(56, 20);
            this.metroLabel11.Style = "SubheadAccentColor";
            this.metroLabel11.TabIndex = 137;
            this.metroLabel11.Text = "拓展信息";
            // 
            // pPrintTagContent
            // 
            this.pPrintTagContent.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.pPrintTagContent.Border = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.pPrintTagContent.EnableSelectable = true;
            this.pPrintTagContent.HorizontalScrollbarBarColor = false;
            this.pPrintTagContent.HorizontalScrollbarHighlightOnWheel = false;
            this.pPrintTagContent.HorizontalScrollbarSize = 25;
            this.pPrintTagContent.Location = new System.Drawing.Point(100, 169);
            this.pPrintTagContent.Name = "pPrintTagContent";
            this.pPrintTagContent.Padding = new System.Windows.Forms.Padding(7, 0, 0, 0);
            this.pPrintTagContent.Size = new System.Drawing.Size(452, 38);
            this.pPrintTagContent.Style = "ProductEditorForFreshView.ShowTxt";
            this.pPrintTagContent.TabIndex = 138;
            this.pPrintTagContent.UseSelectable = true;
            this.pPrintTagContent.VerticalScrollbarBarColor = false;
            this.pPrintTagContent.VerticalScrollbarHighlightOnWheel = false;
            this.pPrintTagContent.VerticalScrollbarSize = 25;
            // 
            // btnAddPrintTag
            // 
            this.btnAddPrintTag.Border = new System.Windows.Forms.Padding(1);
            this.btnAddPrintTag.EnableSelectable = true;
            this.btnAddPrintTag.Font = new System.Drawing.Font("宋体", 26F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnAddPrintTag.FullImage = null;
            this.btnAddPrintTag.Icon = null;
            this.btnAddPrintTag.IconAlign = null;
            this.btnAddPrintTag.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.btnAddPrintTag.Location = new System.Drawing.Point(551, 168);
            this.btnAddPrintTag.Name = "btnAddPrintTag";
            this.btnAddPrintTag.Radius = -1;
            this.btnAddPrintTag.Size = new System.Drawing.Size(40, 40);
            this.btnAddPrintTag.Style = "ProductEditorForFreshView.ShowTxt";
            this.btnAddPrintTag.TabIndex = 139;
            this.btnAddPrintTag.Text = "+";
            this.btnAddPrintTag.UseSelectable = true;
            // 
            // btnAddAttributeGroup
            // 
            this.btnAddAttributeGroup.Border = new System.Windows.Forms.Padding(1);
            this.btnAddAttributeGroup.EnableSelectable = true;
            this.btnAddAttributeGroup.Font = new System.Drawing.Font("宋体", 26F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnAddAttributeGroup.FullImage = null;
            this.btnAddAttributeGroup.Icon = null;
            this.btnAddAttributeGroup.IconAlign = null;
            this.btnAddAttributeGroup.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.btnAddAttributeGroup.Location = new System.Drawing.Point(551, 213);
            this.btnAddAttributeGroup.Name = "btnAddAttributeGroup";
            this.btnAddAttributeGroup.Radius = -1;
            this.btnAddAttributeGroup.Size = new System.Drawing.Size(40, 40);
            this.btnAddAttributeGroup.Style = "ProductEditorForFreshView.ShowTxt";
            this.btnAddAttributeGroup.TabIndex = 140;
            this.btnAddAttributeGroup.Text = "+";
            this.btnAddAttributeGroup.UseSelectable = true;
            // 
            // pAttributeGroup
            // 
            this.pAttributeGroup.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.pAttributeGroup.Border = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.pAttributeGroup.EnableSelectable = true;
            this.pAttributeGroup.HorizontalScrollbarBarColor = false;
            this.pAttributeGroup.HorizontalScrollbarHighlightOnWheel = false;
            this.pAttributeGroup.HorizontalScrollbarSize = 25;
            this.pAttributeGroup.Location = new System.Drawing.Point(99, 214);
            this.pAttributeGroup.Name = "pAttributeGroup";
            this.pAttributeGroup.Size = new System.Drawing.Size(452, 38);
            this.pAttributeGroup.Style = "ProductEditorForFreshView.ShowTxt";
            this.pAttributeGroup.TabIndex = 141;
            this.pAttributeGroup.UseSelectable = true;
            this.pAttributeGroup.VerticalScrollbarBarColor = false;
            this.pAttributeGroup.VerticalScrollbarHighlightOnWheel = false;
            this.pAttributeGroup.VerticalScrollbarSize = 25;
            // 
            // ProductEditorCateringExpandView
            // 
            this.AutoSize = true;
            this.Controls.Add(this.pAttributeGroup);
            this.Controls.Add(this.btnAddAttributeGroup);
            this.Controls.Add(this.btnAddPrintTag);
            this.Controls.Add(this.pPrintTagContent);
            this.Controls.Add(this.metroLabel11);
            this.Controls.Add(this.metroLabel4);
            this.Controls.Add(this.metroLabel2);
            this.Controls.Add(this.metroLabel18);
            this.Controls.Add(this.metroLabel16);
            this.Controls.Add(this.metroLabel15);
            this.Controls.Add(this.metroLabel1);
            this.Controls.Add(this.metroLabel14);
            this.Controls.Add(this.labCustomerDiscount);
            this.Controls.Add(this.labCustomerPrice);
            this.Name = "ProductEditorCateringExpandView";
            this.Size = new System.Drawing.Size(607, 261);
            this.Style = "SubheadAccentColor";
            this.metroLabel1.ResumeLayout(false);
            this.metroLabel1.PerformLayout();
            this.labCustomerDiscount.ResumeLayout(false);
            this.labCustomerDiscount.PerformLayout();
            this.labCustomerPrice.ResumeLayout(false);
            this.labCustomerPrice.PerformLayout();
            this.metroLabel18.ResumeLayout(false);
            this.metroLabel18.PerformLayout();
            this.metroLabel16.ResumeLayout(false);
            this.metroLabel16.PerformLayout();
            this.metroLabel19.ResumeLayout(false);
            this.metroLabel19.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
