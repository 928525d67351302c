/*
 * A touch-screen user control for adding or editing an ordinary product, backed by
 * ProductEditorViewModel. The constructor builds the designer controls, then replaces their fonts
 * and captions with localized ones, fixes the Tab order and hooks Enter in the barcode box.
 * ViewBinding runs later with the view model and connects control properties (text, visibility,
 * icons, style, enabled state) and button clicks to the model's properties and commands. When
 * Enter is pressed in the barcode box, a worker thread looks the code up through IProductServices
 * and, on a hit, writes barcode, name and sell price back to the view model on the UI thread.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;
using FenreLor.Controls;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace PosTouch.Views.ChildViews.Products.ProductEditor
{
    /// <summary>
    /// 添加/编辑商品
    /// </summary>
    [ViewDescription(typeof(PosTouch.ViewModels.Products.ProductEditor.ProductEditorViewModel))]
    public partial class OrdinaryProductView : FenreLor.Controls.MetroUserControl, IWinFormLayout
    {
        #region 构造函数
        /// <summary>
        /// 分类商品-添加/编辑商品
        /// </summary>
        public OrdinaryProductView()
        {
            // Every later step touches designer-created controls, so this must run first or those
            // fields are still null.
            InitializeComponent();
            // Runs after InitializeComponent so the localized fonts and captions replace the
            // designer's literal ones.
            UpdateLocalize();
            // Turns the input method on for the two free-text fields (name and remark).
            this.txtProductName.ImeMode = ImeMode.On;
            this.txtProductRemark.ImeMode = ImeMode.On;
            this.btnCategory.EnableSelectable = true;
            this.btnSupply.EnableSelectable = true;
            // Enter in this box triggers a product lookup by code; the handler reads CurrentPage,
            // which is only set after construction.
            this.txtBarCode.KeyPress += TxtBarCode_KeyPress;

            // Called last so its TabStop and TabIndex values override those set by the designer.
            SortTabIndex();
        }
        #endregion
        #region UpdateLocalize
        /// <summary>
        /// UpdateLocalize
        /// </summary>
        private void UpdateLocalize()
        {
            // The font family string also goes through Localize, so each language can use its own
            // family. Sizes and units copy the designer's: captions use 14 pixel fonts, while the
            // Font(string, float) form used for inputs means 12 points.
            this.btnConfirm.Font = new Font("微软雅黑".Localize(),16F, FontStyle.Regular, GraphicsUnit.Pixel, (byte)134);
            this.btnConfirm.Text = "保存".Localize();
            this.btnCancel.Font = new Font("微软雅黑".Localize(), 16F, FontStyle.Regular, GraphicsUnit.Pixel, (byte)134);
            this.btnCancel.Text = "取消".Localize();
            this.btnCategory.Font = new Font("微软雅黑".Localize(),12F);
            this.btnSupply.Font = new Font("微软雅黑".Localize(), 12F);
            this.metroLabel5.Font = new Font("微软雅黑".Localize(), 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.metroLabel5.Text = "商品备注".Localize();
            this.txtProductRemark.Font = new Font("微软雅黑".Localize(),12F);
            this.labCustomerPrice.Font = new Font("微软雅黑".Localize(), 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.labCustomerPrice.Text = "会员价                              元".Localize();
            this.txtCustomerPrice.Font = new Font("微软雅黑".Localize(),12F);
            this.metroLabel3.Font = new Font("微软雅黑".Localize(), 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.metroLabel3.Text = "会员折扣".Localize();
            this.metroLabel1.Font = new Font("微软雅黑".Localize(), 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.metroLabel1.Text = "供货商".Localize();
            this.metroLabel7.Font = new Font("微软雅黑".Localize(), 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.metroLabel7.Text = "拓展信息(非必填)".Localize();
            this.btnCreateBarCode.Font = new Font("微软雅黑".Localize(), 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.btnCreateBarCode.Text = "生成".Localize();
            this.labProductBuyPrice.Font = new Font("微软雅黑".Localize(), 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.labProductBuyPrice.Text = "进货价                              元".Localize();
            this.txtProductBuyPrice.Font = new Font("微软雅黑".Localize(),12F);
            this.labStock.Font = new Font("微软雅黑".Localize(), 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.labStock.Text = "库存".Localize();
            this.txtStock.Font = new Font("微软雅黑".Localize(),12F);
            this.labProductSellPrice.Font = new Font("微软雅黑".Localize(), 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.labProductSellPrice.Text = "销售价                              元".Localize();
            this.txtProductSellPrice.Font = new Font("微软雅黑".Localize(),12F);
            this.labAttribute4.Font = new Font("微软雅黑".Localize(), 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.labAttribute4.Text = "商品货号".Localize();
            // This box and the barcode box keep the explicit point unit and charset 134 from their
            // designer settings.
            this.txtAttribute4.Font = new Font("微软雅黑".Localize(),12F, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.labProductCategory.Font = new Font("微软雅黑".Localize(), 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.labProductCategory.Text = "所属分类".Localize();
            this.labProductName.Font = new Font("微软雅黑".Localize(), 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.labProductName.Text = "商品名称".Localize();
            this.txtProductName.Font = new Font("微软雅黑".Localize(),12F);
            this.labBarCode.Font = new Font("微软雅黑".Localize(), 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.labBarCode.Text = "商品条码".Localize();
            this.txtBarCode.Font = new Font("微软雅黑".Localize(),12F, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
        }
        #endregion 

        /// <summary>
        /// 排序
        /// </summary>
        private void SortTabIndex()
        {
            // Buttons and the expand panel leave the Tab cycle, so Tab moves only between the
            // entry fields.
            this.btnSupply.TabStop = false;
            this.btnCategory.TabStop = false;
            this.btnConfirm.TabStop = false;
            this.btnCancel.TabStop = false;
            this.pnlExpand.TabStop = false;
            this.btnCreateBarCode.TabStop = false;
            this.btnIsCustomerPrice.TabStop = false;

            // Each text box sits inside its caption label, so the label's index orders the groups
            // and the box's index orders it within its label. The resulting order is barcode,
            // name, Attribute4, sell price, buy price, stock, customer price, then remark.
            this.labBarCode.TabIndex = 0;
            this.txtBarCode.TabIndex = 0;
            this.labProductName.TabIndex = 1;
            this.txtProductName.TabIndex = 1;
            this.labAttribute4.TabIndex = 2;
            this.txtAttribute4.TabIndex = 2;
            this.labProductSellPrice.TabIndex = 3;
            this.txtProductSellPrice.TabIndex = 3;
            this.labProductBuyPrice.TabIndex = 4;
            this.txtProductBuyPrice.TabIndex = 4;
            this.labStock.TabIndex = 5;
            this.txtStock.TabIndex = 5;
            this.labCustomerPrice.TabIndex = 6;
            this.txtCustomerPrice.TabIndex = 6;
            this.txtProductRemark.TabIndex = 7;

        }

        #region ViewBinding
        /// <summary>
        /// ViewBinding
        /// </summary>
        /// <param name="viewModel">viewModel</param>
        public void ViewBinding(object viewModel)
        {
            //绑定ViewModle对象
            if (viewModel != null && viewModel is PosTouch.ViewModels.Products.ProductEditor.ProductEditorViewModel)
            {
                // Any other object, or null, leaves the view unbound; nothing is reported.
                var model = viewModel as PosTouch.ViewModels.Products.ProductEditor.ProductEditorViewModel;
                //绑定ViewModle对象中的属性

   
                this.CreateBinding(this.btnExpand, "Icon", model, model.GetPropertyName(o => o.OpenExpandImage));
                // The panel holding supplier, member price and remark is shown or hidden by
                // IsOpenExpand, and the button below runs the command that toggles it.
                this.CreateBinding(this.pnlExpand, "Visible", model, model.GetPropertyName(o => o.IsOpenExpand));
                this.CreateEventBinding(this, this.btnExpand, ControlEventSource.Click, model.IsOpenExpandCommand);

                // Only the icon is bound here; the click is wired to IsCustomerPriceCommand a few
                // lines down.
                this.CreateBinding(this.btnIsCustomerPrice, "Icon", model, model.GetPropertyName(o => o.OpenCustomerPriceImage));

                // The price box is hidden when IsOpenCustomerPrice is false, and its caption's
                // style follows CustomerPriceStyle.
                this.CreateBinding(this.txtCustomerPrice, "Visible", model, model.GetPropertyName(o => o.IsOpenCustomerPrice));
                this.CreateBinding(this.labCustomerPrice, "Style", model, model.GetPropertyName(o => o.CustomerPriceStyle));
                this.CreateEventBinding(this, this.btnIsCustomerPrice, ControlEventSource.Click, model.IsCustomerPriceCommand);

                //分类
                this.CreateBinding(this.btnCategory, "Text", model, model.GetPropertyName(o => o.Category));
                this.CreateBinding(this.btnSupply, "Text", model, model.GetPropertyName(o => o.Supplier));

                
                // Also written by the barcode lookup through viewModel.BarCode, so the box
                // refreshes from that path too.
                this.CreateBinding(this.txtBarCode, "Text", model, model.GetPropertyName(o => o.BarCode));
                // Only this binding passes DataSourceUpdateMode.OnPropertyChanged explicitly,
                // which in WinForms binding means the model gets the name on every change instead
                // of on validation.
                this.CreateBinding(this.txtProductName, "Text", model, model.GetPropertyName(o => o.ProductName), false, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged, "", "");

                this.CreateBinding(this.txtAttribute4, "Text", model, model.GetPropertyName(o => o.Attribute4));
                this.CreateBinding(this.txtProductSellPrice, "Text", model, model.GetPropertyName(o => o.ProductSellPrice)); 

                // ShowBuyPrice is read once here; a later change to it does not rebind or
                // re-enable the box.
                if (model.ShowBuyPrice)
                {
                    this.CreateBinding(this.txtProductBuyPrice, "Text", model, model.GetPropertyName(o => o.ProductBuyPrice));
                    this.txtProductBuyPrice.Enabled = true;
                }
                else
                {
                    // With no binding, the placeholder is shown and nothing typed here reaches
                    // ProductBuyPrice.
                    this.txtProductBuyPrice.Text = "*";
                    this.txtProductBuyPrice.Enabled = false;
                }

              

                this.CreateBinding(this.txtStock, "Text", model, model.GetPropertyName(o => o.Stock)); //库存
                // Whether stock can be edited follows AllowUpdateStock rather than being fixed
                // here.
                this.CreateBinding(this.txtStock, "Enabled", model, model.GetPropertyName(o => o.AllowUpdateStock));

                this.CreateBinding(this.txtCustomerPrice, "Text", model, model.GetPropertyName(o => o.CustomerPrice));
                this.CreateBinding(this.txtProductRemark, "Text", model, model.GetPropertyName(o => o.ProductRemark));

                this.CreateEventBinding(this, this.btnCreateBarCode, ControlEventSource.Click, model.CreateBarCodeCommand);
                // The supplier and category commands also get their own button as an extra
                // argument, unlike the other commands.
                this.CreateEventBinding(this, this.btnSupply, ControlEventSource.Click, model.OpenSupplierCommand, this.btnSupply);
                this.CreateEventBinding(this, this.btnCategory, ControlEventSource.Click, model.OpenCategoryCommand, this.btnCategory);
                // CannelCommand is wired to the cancel button and ConfirmCommand to the save
                // button.
                this.CreateEventBinding(this, this.btnCancel, ControlEventSource.Click, model.CannelCommand);
                this.CreateEventBinding(this, this.btnConfirm, ControlEventSource.Click, model.ConfirmCommand);
            }
        }
        #endregion

        #region  接口实现
        /// <summary>
        /// CurrentPage
        /// </summary>
        public IWinFormPage CurrentPage { get; set; }
        /// <summary>
        /// ViewLocator
        /// </summary>
        public IViewLocator ViewLocator { get; set; }
        /// <summary>
        /// RegisterAreas
        /// </summary>
        public void RegisterAreas()
        {
        }
        /// <summary>
        /// RenderView
        /// </summary>
        /// <param name="areaName">areaName</param>
        /// <param name="view">view</param>
        /// <param name="viewModel">viewModel</param>
        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {
        }
        #endregion

        /// <summary>
        /// Runs on the UI thread for each key typed in the barcode box; only Enter starts a lookup.
        /// </summary>
        private void TxtBarCode_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter arrives as a carriage return character.
            if (e.KeyChar.ToString() == "\r")
            {
                // The trimmed text must be longer than 5 characters: "ABC123" (6) is looked up,
                // while "12345" (5) is ignored.
                if (txtBarCode.Text.Trim().Length > 5)
                {
                    // Lookup only runs when the hosting page's view model is the product editor
                    // model, since the results are written onto it.
                    if (CurrentPage != null && CurrentPage.PageViewModel != null && CurrentPage.PageViewModel is PosTouch.ViewModels.Products.ProductEditor.ProductEditorViewModel)
                    {
                        // The text is read on the UI thread before queuing, because the worker
                        // must not touch the control.
                        var barCode = txtBarCode.Text.Trim();
                        // The service call runs on a thread-pool thread so the UI does not wait on
                        // it.
                        ThreadPool.QueueUserWorkItem((obj) =>
                        {
                            try
                            {
                                // CurrentPage is read again on the worker thread when the item
                                // runs, not when the key was pressed.
                                var viewModel = CurrentPage.PageViewModel as PosTouch.ViewModels.Products.ProductEditor.ProductEditorViewModel;
                                var productService = ObjectsContainer.GetObject<IProductServices>(false);
                                // A null result leaves the form unchanged.
                                var product = productService.GuessProduct(barCode);   
                                if (product != null)
                                {
                                    // Model properties bound to controls must change on the UI
                                    // thread; BeginInvoke queues the update there and returns at
                                    // once.
                                    this.BeginInvoke((MethodInvoker)(() =>
                                    {
                                        // The trimmed code is written back, so surrounding spaces
                                        // typed in the box are removed.
                                        viewModel.BarCode = barCode;
                                        viewModel.ProductName = product.productName;
                                        viewModel.ProductSellPrice = product.sellPrice;
                                    }));
                                }
                            }
                            catch { }
                        });
                    }

                }
            }
        }
    }
}
