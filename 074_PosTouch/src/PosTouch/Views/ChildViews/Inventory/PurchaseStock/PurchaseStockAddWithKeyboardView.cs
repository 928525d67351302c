/*
 * A WinForms panel for entering purchased stock with an on-screen keyboard. It stacks three areas:
 * a scrollable list of per-colour item views, a batch row (colour combo, size combo, quantity box,
 * batch button) and a bottom area where a number pad is rendered. RegisterAreas registers the
 * bottom panel with CurrentPage as a named layout area, and RenderView places any view rendered
 * for that area into pContentBottom. ViewBinding needs CurrentPage to be set first, because it
 * renders the number pad through it. It then binds the batch controls to a PurchaseStockViewModel
 * and rebuilds the combo lists whenever the colour or size group lists change.
 */
namespace PosTouch.Views.ChildViews.Inventory.PurchaseStock
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using PeltaLin;
    using FenreLor.Controls;
    using PosTouch.Views.ChildViews.Keyboards;
    using PosTouch.ViewModels.Inventory;

    public class PurchaseStockAddWithKeyboardView : MetroPanel, IWinFormLayout
    {
        #region Private Fields

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Its InnerPanel hosts one PurchaseStockItemsView for each ProductColor in
        /// ProductColorGroupList.
        /// </summary>
        private MetroScrollablePanel pContent;
        private MetroPanel pShowBatchContent;
        /// <summary>
        /// Target panel of the registered bottom layout area, which receives the number pad.
        /// </summary>
        private MetroPanel pContentBottom;
        private MetroPanel metroPanel4;
        private MetroButton btnBatchOperate;
        private MetroTextBox txtBatchStock;
        private MetroComboBox comBatchSize;
        private MetroComboBox comBatchColor;               
        #endregion Private Fields

        #region Public Constructors

        public PurchaseStockAddWithKeyboardView()
        {
            InitializeComponent();

            // Reapplies fonts and captions through Localize, so it must follow
            // InitializeComponent, which creates the controls.
            UpdateLocalize();
        }

        #endregion Public Constructors

        #region Public Properties

        public IWinFormPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        #endregion Public Properties

        #region Public Methods

        public void RegisterAreas()
        {
            this.CurrentPage.RegisterArea(this, LayoutAreaName.PurchaseStockAddWithKeyboardLayout_pContentBottom);            
        }

        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {
            // Only the bottom area is handled; any other area name is ignored.
            switch (areaName)
            {
                case LayoutAreaName.PurchaseStockAddWithKeyboardLayout_pContentBottom:
                    {
                        this.DoRenderView(this.pContentBottom, view, viewModel);
                        break;
                    }
            }
        }

        public void ViewBinding(object viewModel)
        {
            // A null or any other view model type leaves the view unbound.
            if (viewModel != null && viewModel is PurchaseStockViewModel)
            {
                var tempViewModel = viewModel as PurchaseStockViewModel;
                this.CreateItemsBinding<PurchaseStockItemsView, PurchaseStockViewModel, ProductColor>(this.pContent.InnerPanel, tempViewModel, o => o.ProductColorGroupList);
                this.CurrentPage.RenderWinFormView(LayoutAreaName.PurchaseStockAddWithKeyboardLayout_pContentBottom, new Numberboard(""), tempViewModel.KeybordViewModel);
                // The number pad's first custom key moves focus to the next control, so values can
                // be typed field after field.
                tempViewModel.KeybordViewModel.CustomKey1Action = new Action(this.NextTab);
                tempViewModel.KeybordViewModel.CustomKey1Caption =  LocalizeExtensions.Localize("下一个");
                
              
                // The combos below bind SelectedValue, which holds ColorTxt or SizeTxt strings
                // because ValueMember is set to those properties in the triggers.
                this.CreateBinding(this.txtBatchStock, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.BatchStock));            
                this.CreateEventBinding(this, this.btnBatchOperate, ControlEventSource.Click, tempViewModel.BatchOperate);
                this.CreateBinding(this.comBatchColor, "SelectedValue", tempViewModel, tempViewModel.GetPropertyName(o => o.CurrentBatchColorSelect));
                this.CreateBinding(this.comBatchSize, "SelectedValue", tempViewModel, tempViewModel.GetPropertyName(o => o.CurrentBatchSizeSelect));

                // Rebuilds the colour combo from a ToList copy, so the view model's collection is
                // left unchanged. Unless the list is empty or already holds it, an "all" entry
                // (the localized prefix plus the colour title) is inserted at index 0 and
                // selected. For example, [Red, Blue] becomes [all, Red, Blue].
                this.DataTrigger(tempViewModel, tempViewModel.GetPropertyName(o => o.ProductColorGroupList), () =>
                {
                    var allColorTitle = LocalizeExtensions.Localize("全部") + PeltaLin.Domain.Objects.PosClientContext.ProductColorTitle;
                    var colors = tempViewModel.ProductColorGroupList.ToList();

                    if (colors.Count > 0 && colors.Count(t => t.ColorTxt == allColorTitle) == 0)
                    {
                        // The selection is set before DataSource, so the binding can match the
                        // "all" entry once the list is assigned. An empty list leaves the current
                        // selection as it was.
                        tempViewModel.CurrentBatchColorSelect = allColorTitle;
                        var defaultNo = new ProductColor { ColorTxt = allColorTitle };
                        colors.Insert(0, defaultNo);
                    }
                    this.comBatchColor.DataSource = colors;
                    this.comBatchColor.ValueMember = "ColorTxt";
                    this.comBatchColor.DisplayMember = "ColorTxt";
                }, true);
                // Builds the size combo the same way as the colour combo above, using SizeTxt and
                // the size title.
                this.DataTrigger(tempViewModel, tempViewModel.GetPropertyName(o => o.ProductSizeGroupList), () =>
                {
                    var allSizeTitle = LocalizeExtensions.Localize("全部") + PeltaLin.Domain.Objects.PosClientContext.ProductSizeTitle;
                    var sizes = tempViewModel.ProductSizeGroupList.ToList();

                    if (sizes.Count > 0 && sizes.Count(t => t.SizeTxt == allSizeTitle) == 0)
                    {
                        tempViewModel.CurrentBatchSizeSelect = allSizeTitle;
                        var defaultNo = new ProductSize { SizeTxt = allSizeTitle };
                        sizes.Insert(0, defaultNo);
                    }
                    this.comBatchSize.DataSource = sizes;
                    this.comBatchSize.ValueMember = "SizeTxt";
                    this.comBatchSize.DisplayMember = "SizeTxt";
                }, true);

            }
        }
        private void UpdateLocalize()
        {
            // The font family name also passes through Localize, so each locale can map it to an
            // installed font. Sizes are in pixels, not points.
            this.btnBatchOperate.Font = new Font(LocalizeExtensions.Localize("微软雅黑"), 12f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.btnBatchOperate.Text = LocalizeExtensions.Localize("批量操作");
            
            this.txtBatchStock.Font = new Font(LocalizeExtensions.Localize("微软雅黑"), 14f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.txtBatchStock.PromptText = LocalizeExtensions.Localize("数量");

            this.comBatchSize.Font = new Font(LocalizeExtensions.Localize("微软雅黑"), 14f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.comBatchColor.Font = new Font(LocalizeExtensions.Localize("微软雅黑"), 14f, FontStyle.Regular, GraphicsUnit.Pixel);
        }
        void NextTab()
        {            
            // Sends a Tab keystroke to the active window, so focus follows TabIndex order, e.g.
            // colour (7), then size (8), then quantity (9).
            SendKeys.Send("{Tab}");
        }
        #endregion Public Methods

        #region Protected Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Protected Methods

        #region Private Methods

        #region Windows Setting

        /// <summary>
        /// Fixed layout in a 520×614 panel: item list at y 0–321, batch row at 321–371, number pad
        /// area at 374–614.
        /// </summary>
        private void InitializeComponent()
        {
            this.pContent = new FenreLor.Controls.MetroScrollablePanel();
            this.pShowBatchContent = new FenreLor.Controls.MetroPanel();
            this.metroPanel4 = new FenreLor.Controls.MetroPanel();
            this.btnBatchOperate = new FenreLor.Controls.MetroButton();
            this.txtBatchStock = new FenreLor.Controls.MetroTextBox();
            this.comBatchSize = new FenreLor.Controls.MetroComboBox();
            this.comBatchColor = new FenreLor.Controls.MetroComboBox();
            this.pContentBottom = new FenreLor.Controls.MetroPanel();
            this.pShowBatchContent.SuspendLayout();
            this.metroPanel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // pContent
            // 
            this.pContent.AutoScroll = true;
            this.pContent.AutoScrollbar = false;
            this.pContent.BackColor = System.Drawing.Color.White;
            this.pContent.Border = new System.Windows.Forms.Padding(0);
            this.pContent.HorizontalScrollbar = false;
            this.pContent.HorizontalScrollbarSize = 10;
            this.pContent.Location = new System.Drawing.Point(0, 0);
            this.pContent.Name = "pContent";
            this.pContent.ScrollbarStyle = "ScrollBar";
            this.pContent.Size = new System.Drawing.Size(520, 321);
            this.pContent.Style = "PurchaseStockItemsView.Color";
            this.pContent.TabIndex = 3;
            this.pContent.UseSelectable = true;
            this.pContent.VerticalScrollbar = true;
            this.pContent.VerticalScrollbarSize = 20;
            // 
            // pShowBatchContent
            // 
            this.pShowBatchContent.BackColor = System.Drawing.SystemColors.Control;
            this.pShowBatchContent.Border = new System.Windows.Forms.Padding(0);
            this.pShowBatchContent.Controls.Add(this.metroPanel4);
            this.pShowBatchContent.Controls.Add(this.pContent);
            this.pShowBatchContent.Controls.Add(this.pContentBottom);
            this.pShowBatchContent.Location = new System.Drawing.Point(0, 0);
            this.pShowBatchContent.Name = "pShowBatchContent";
            this.pShowBatchContent.Size = new System.Drawing.Size(520, 614);
            this.pShowBatchContent.TabIndex = 2;
            this.pShowBatchContent.UseSelectable = true;
            // 
            // metroPanel4
            // 
            this.metroPanel4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.metroPanel4.Border = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.metroPanel4.Controls.Add(this.btnBatchOperate);
            this.metroPanel4.Controls.Add(this.txtBatchStock);
            this.metroPanel4.Controls.Add(this.comBatchSize);
            this.metroPanel4.Controls.Add(this.comBatchColor);
            this.metroPanel4.Location = new System.Drawing.Point(0, 321);
            this.metroPanel4.Name = "metroPanel4";
            this.metroPanel4.Size = new System.Drawing.Size(520, 50);
            this.metroPanel4.Style = "PurchaseStockAddLayout.Panel.Batch";
            this.metroPanel4.TabIndex = 4;
            this.metroPanel4.UseSelectable = true;
            // 
            // btnBatchOperate
            // 
            this.btnBatchOperate.Border = new System.Windows.Forms.Padding(1);
            this.btnBatchOperate.EnableSelectable = true;
            this.btnBatchOperate.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnBatchOperate.FullImage = null;
            this.btnBatchOperate.Icon = null;
            this.btnBatchOperate.IconAlign = null;
            this.btnBatchOperate.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.btnBatchOperate.Location = new System.Drawing.Point(418, 10);
            this.btnBatchOperate.Name = "btnBatchOperate";
            this.btnBatchOperate.Radius = 0;
            this.btnBatchOperate.Size = new System.Drawing.Size(80, 30);
            this.btnBatchOperate.Style = "PurchaseStockAddLayout.BatchOperate";
            this.btnBatchOperate.TabIndex = 18;
            this.btnBatchOperate.Text = "批量操作";
            this.btnBatchOperate.UseSelectable = true;
            // 
            // txtBatchStock
            // 
            this.txtBatchStock.Border = new System.Windows.Forms.Padding(1);
            this.txtBatchStock.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtBatchStock.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.txtBatchStock.Lines = new string[0];
            this.txtBatchStock.Location = new System.Drawing.Point(310, 10);
            this.txtBatchStock.MaxLength = 32767;
            this.txtBatchStock.Name = "txtBatchStock";
            this.txtBatchStock.Padding = new System.Windows.Forms.Padding(6, 3, 10, 0);
            this.txtBatchStock.PasswordChar = '\0';
            this.txtBatchStock.PromptText = "数量";
            this.txtBatchStock.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txtBatchStock.SelectedText = "";
            this.txtBatchStock.Size = new System.Drawing.Size(100, 30);
            this.txtBatchStock.Style = "WhiteAccentColorImportantText";
            this.txtBatchStock.TabIndex = 9;
            this.txtBatchStock.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtBatchStock.UseSelectable = true;
            // 
            // comBatchSize
            // 
            this.comBatchSize.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.comBatchSize.FormattingEnabled = true;
            this.comBatchSize.ItemHeight = 24;
            this.comBatchSize.ItemStyle = "WhiteAccentColorImportantTextSelected";
            this.comBatchSize.Location = new System.Drawing.Point(160, 10);
            this.comBatchSize.Name = "comBatchSize";
            this.comBatchSize.Size = new System.Drawing.Size(142, 30);
            this.comBatchSize.Style = "WhiteAccentColorImportantText";
            this.comBatchSize.TabIndex = 8;
            this.comBatchSize.UseSelectable = true;
            // 
            // comBatchColor
            // 
            this.comBatchColor.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.comBatchColor.FormattingEnabled = true;
            this.comBatchColor.ItemHeight = 24;
            this.comBatchColor.ItemStyle = "WhiteAccentColorImportantTextSelected";
            this.comBatchColor.Location = new System.Drawing.Point(10, 10);
            this.comBatchColor.Name = "comBatchColor";
            this.comBatchColor.Size = new System.Drawing.Size(142, 30);
            this.comBatchColor.Style = "WhiteAccentColorImportantText";
            this.comBatchColor.TabIndex = 7;
            this.comBatchColor.UseSelectable = true;
            // 
            // pContentBottom
            // 
            this.pContentBottom.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(246)))), ((int)(((byte)(246)))), ((int)(((byte)(246)))));
            this.pContentBottom.Border = new System.Windows.Forms.Padding(0);
            this.pContentBottom.Location = new System.Drawing.Point(0, 374);
            this.pContentBottom.Name = "pContentBottom";
            this.pContentBottom.Size = new System.Drawing.Size(520, 240);
            this.pContentBottom.Style = "PurchaseStockAddLayout.Bottom";
            this.pContentBottom.TabIndex = 2;
            this.pContentBottom.UseSelectable = true;
            // 
            // PurchaseStockAddWithKeyboardView
            // 
            this.Controls.Add(this.pShowBatchContent);
            this.Name = "PurchaseStockAddWithKeyboardView";
            this.Size = new System.Drawing.Size(520, 614);
            this.pShowBatchContent.ResumeLayout(false);
            this.metroPanel4.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion Windows Setting

        #endregion Private Methods        
    }
}
