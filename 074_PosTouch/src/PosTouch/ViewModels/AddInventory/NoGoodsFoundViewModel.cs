/*
 * Handles a code that matched no product by opening a product-creation editor and reporting
 * whether the user confirmed it. ConfirmCommand first refuses when the user config forbids stores
 * from creating products, then picks one of three editors: the multi-colour/size page, the
 * industry-specific window, or the plain entry form. The latter two are seeded with the code as
 * barcode, name or pinyin. Created products are left in TempProductList for the caller, which only
 * the first and third paths fill.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PosTouch.ViewModels.Products.ProductEditor;
using PosTouch.Views.ChildViews.Products.NewProductEditor;
using PosTouch.Views.Pages;
using PosTouch.Views;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PosTouch.ViewModels.AddInventory
{
    public partial class NoGoodsFoundViewModel : PeltaLin.Core.Bindable
    {
        private string barcode = "";
        /// <summary>
        /// Starts empty; the caller reads it after ConfirmCommand returns.
        /// </summary>
        public List<PeltaLin.Domain.Objects.Product> TempProductList;

        public NoGoodsFoundViewModel(string barcode)
        {
            this.barcode = barcode;
            TempProductList = new List<Product>();
        }

        public bool ConfirmCommand()
        {
            DialogResult dr;
            IUserConfigRepository userConfigReader = ObjectsContainer.GetObject<IUserConfigRepository>();
            // Only the exact value "0" blocks creation; a message is shown and false is returned
            // without opening any editor.
            if (userConfigReader.EqualsValue(UserConfigKeys.IsAllowCreateProduct, "0"))
            {
                AppMessageBox.Show(PeltaLin.LocalizeExtensions.Localize("后台设置不允许门店新增商品！"));
                return false;
            }
            else
            {
                // The multi-colour/size mode is checked first, so it takes priority over the
                // industry checks below.
                if (PosClientContext.IsUseMultiColorSize)
                {
                    ProductEditorPage productEditor = new ProductEditorPage();
                    ProductEditorViewModel productEditorViewModel = productEditor.PageViewModel as ProductEditorViewModel;
                    productEditorViewModel.IsUploadSave = true;
                    productEditorViewModel.IsAllowEditStock = false;
                    productEditorViewModel.BarCode = barcode;
                    using (Form frm = ViewLocatorFactory.GetViewLocator().GoWithForm(productEditor))
                    {
                        dr = frm.ShowDialogEx();
                        // The list is replaced by the editor's selection whatever the dialog
                        // result was.
                        TempProductList = productEditorViewModel.SelectCurrentProduct;                        
                    }
                }
                else if (PosClientContext.IndustryVersion == IndustryVersion.MajorIndustry ||
                    PosClientContext.IndustryVersion == IndustryVersion.ChineseMedicineIndustry ||
                    PosClientContext.SecondIndustryVersion == SecondIndustryVersion.SecondIndustryForMedicineHealth ||
                    PosClientContext.IndustryVersion == IndustryVersion.Fresh 
                   )
                {
                    ProductEditorForFreshViewModel productEditorForFreshViewModel = new ProductEditorForFreshViewModel();
                    // The code is classified in turn: all digits goes to BarCode; otherwise text
                    // containing Chinese goes to ProductName; anything else goes to PinYin. For
                    // example "6901234" sets the barcode and "abc" sets the pinyin.
                    if (StringHelper.IsNumber(barcode))
                    {
                        productEditorForFreshViewModel.BarCode = barcode;
                    }
                    else
                    {
                        if (StringHelper.IsHaveChinese(barcode))
                        {
                            productEditorForFreshViewModel.ProductName = barcode;
                        }
                        else
                        {
                            productEditorForFreshViewModel.PinYin = barcode;
                        }
                    }
                    productEditorForFreshViewModel.IsAddInventory = true;
                    bool? result = ProductEditorWindow.ShowDialog(productEditorForFreshViewModel);
                    // A null or false result from the window counts as Cancel; this path leaves
                    // TempProductList untouched.
                    dr = (result.HasValue && result.Value) ? DialogResult.OK : DialogResult.Cancel;
                }
                else
                {
                    frmEntryProduct frm = new frmEntryProduct();
                    frm.IsTabUnRequested = true;   //不是进货页面都不执行Tab自动选择
                    if (StringHelper.IsNumber(barcode))
                    {
                        frm.Barcode = barcode;
                    }
                    else
                    {
                        if (StringHelper.IsHaveChinese(barcode))
                        {
                            frm.PName = barcode;
                        }
                        else
                        {
                            frm.PinYin = barcode;
                        }
                    }

                    frm.IsNotSubmit = false;
                    //录入提交商品时判断是否为进货然后定价
                    frm.IsAddInventory = true;
                    dr = ((Form)frm).ShowDialogEx();
                    // Only a result with a uId above zero is added, so a form closed without a
                    // positive id adds nothing even if it returned OK.
                    if (frm.Result.uId > 0)
                        TempProductList.Add(frm.Result);
                }
                // The return value depends only on the dialog result, not on whether
                // TempProductList holds anything.
                return dr == DialogResult.OK;
            }
        }
    }
}
