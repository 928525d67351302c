/*
 * View models for a screen that either splits a case product into its item products or assembles
 * item products into a case product, starting from a typed or scanned full barcode.
 * ProductPackViewModel looks the barcode up and, depending on OpType, builds either a
 * CaseProductViewModel holding a CaseItemProductViewModel (unpack path) or a
 * CaseItemProductForPackViewModel (pack path). Editing the case quantity multiplies it by a stored
 * ratio to update the shown item quantity. The unpack and pack commands check that quantity is a
 * positive integer, ask for confirmation, call IProductPackService, and on success clear the
 * current selection and the input. SearchProduct must populate the current view model before
 * either command runs, since both commands read it directly.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Core;
using PosTouch.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Windows.Media;

namespace PosTouch.ViewModels.Products
{
    public class ProductPackViewModel : BaseWinFormViewModel<ProductPackViewModel>
    {
        /// <summary>
        /// 操作类型
        /// </summary>
        public int OpType { get; set; }

        /// <summary>
        /// Raw text as entered; the getter trims it, so the stored value may still carry spaces.
        /// </summary>
        private string inputKey;
        public string InputKey
        {
            // Trimmed on every read, so " 6901 " searches as "6901", and whitespace-only input
            // reads as empty, which makes IsCanSearch false and SearchProduct show its warning.
            get { return inputKey == null ? null : inputKey.Trim(); }
            set
            {
                inputKey = value;
                NotifyPropertyChanged(o => o.InputKey);
                // IsCanSearch is derived from InputKey and has no setter, so it is re-announced
                // here or bindings on it would go stale.
                NotifyPropertyChanged(o => o.IsCanSearch);
            }

        }
        public bool IsCanSearch
        {
            get { return !string.IsNullOrEmpty(this.InputKey); }
        }

        /// <summary>
        /// Holds the unpack-path state; IsHasCaseProduct is derived from it and is notified
        /// alongside it.
        /// </summary>
        private CaseProductViewModel currentCaseProduct;
        public CaseProductViewModel CurrentCaseProduct
        {
            get { return currentCaseProduct; }
            set
            {
                currentCaseProduct = value;
                NotifyPropertyChanged(o => o.CurrentCaseProduct);
                NotifyPropertyChanged(o => o.IsHasCaseProduct);
            }
        }

        /// <summary>
        /// Holds the pack-path state, the scanned item product together with the case products it
        /// can be packed into.
        /// </summary>
        private CaseItemProductForPackViewModel currentCaseItemProductForPack;
        public CaseItemProductForPackViewModel CurrentCaseItemProductForPack
        {
            get { return currentCaseItemProductForPack; }
            set
            {
                currentCaseItemProductForPack = value;
                // Re-raises IsShowPackButton on every assignment, including the null set by Clean
                // and after a successful pack, so the pack button hides or shows with the current
                // item.
                RefreshButton();
                NotifyPropertyChanged(o => o.CurrentCaseItemProductForPack);
                NotifyPropertyChanged(o => o.IsHasCaseProductItemForPack);
            }
        }

        /// <summary>
        /// 是否能按照大件信息拆分
        /// </summary>
        public bool IsHasCaseProduct
        {
            get
            {
                return CurrentCaseProduct != null;
            }
        }

        /// <summary>
        /// 是否能按照小件包装
        /// </summary>
        public bool IsHasCaseProductItemForPack
        {
            get
            {
                return CurrentCaseItemProductForPack != null;
            }
        }

        /// <summary>
        /// 是否显示组装按钮
        /// </summary>
        public bool IsShowPackButton
        {
            get
            {
                // The pack button shows only when an item is loaded and its spec selection control
                // is not showing.
                return CurrentCaseItemProductForPack != null && CurrentCaseItemProductForPack.IsShowSpecSelectControl == false;
            }
        }

        #region 扫码
        /// <summary>
        /// Each read builds a new ActionCommand; the command holds no state of its own.
        /// </summary>
        public IViewCommand SearchProductCommand
        {
            get
            {
                return new ActionCommand(obj => this.SearchProduct());
            }
        }

        /// <summary>
        /// Resolves InputKey to a product, then by OpType treats it either as a case product to
        /// split or as an item product to assemble, filling CurrentCaseProduct or
        /// CurrentCaseItemProductForPack. Every failure shows a message and returns, leaving the
        /// current state unchanged.
        /// </summary>
        public void SearchProduct()
        {
            if (string.IsNullOrEmpty(this.InputKey))
            {
                AppMessageBox.Show("请先输入商品完整条码！".Localize());
                return;
            }

            IProductRepository productRepository = ObjectsContainer.GetObject<IProductRepository>();
            // Takes the first product matching the barcode; the null-conditional turns a null
            // result list into a null product, reported below as not found.
            Product p = productRepository.GetProductByFullBarcode(InputKey)?.FirstOrDefault();
            if (p == null)
            {
                AppMessageBox.Show("未查询到商品信息，请确认条码是否输入正确！".Localize());
                return;
            }
            var currentCaseSource = CaseProductItemForRetailManager.DictCaseProductItem;

            // Any OpType other than the two checked values falls through both branches, so the
            // lookup has no visible effect.
            if (OpType == (int)CaseProductItemCheckTypeEnum.CheckItemProduct)
            {
                //搜索是否是大件包含小件
                List<CaseProductItemForRetail> caseProductItems = CaseProductItemForRetailManager.GetCaseItemProducts(p.uId);
                if (caseProductItems == null || caseProductItems.Count == 0)
                {
                    AppMessageBox.Show("该商品不是大件商品，请确认！".Localize());
                    return;
                }
                // Only the first case-to-item relation is used even when the product has several.
                CaseProductItemForRetail cpCase = caseProductItems[0];
                Product caseItem = ProductManager.GetProductByUId(cpCase.caseItemProductUid);
                if (caseItem == null)
                {
                    AppMessageBox.Show("小件商品不存在，请确认！".Localize());
                    return;
                }
                // The relation's item quantity becomes the case view model's ratio; for a relation
                // of 12 items per case, a case quantity of 3 later shows 36 items.
                CurrentCaseProduct = new CaseProductViewModel(p, cpCase.caseItemProductQuantity);
                // Created with the full ratio as its quantity because the case quantity starts at
                // 1; the case view model's own setter only propagates once this child exists.
                CurrentCaseProduct.CurrentCaseItemProduct = new CaseItemProductViewModel(caseItem, cpCase.caseItemProductQuantity);
            }
            else if (OpType == (int)CaseProductItemCheckTypeEnum.CheckCaseproduct)
            {
                //搜索是否是小件对应能包装的大件
                List<CaseProductItemForRetail> caseProductItems = CaseProductItemForRetailManager.GetCaseProducts(p.uId);
                if (caseProductItems == null || caseProductItems.Count == 0)
                {
                    AppMessageBox.Show("该商品无对应的大件商品，请确认！".Localize());
                    return;
                }
                // The callback lets the child re-raise IsShowPackButton on this view model when
                // its own state changes.
                CurrentCaseItemProductForPack = new CaseItemProductForPackViewModel(p, caseProductItems,() => RefreshButton());
                CurrentCaseItemProductForPack.RefreshParent();
            }
        }

        /// <summary>
        /// Shared by the CurrentCaseItemProductForPack setter and the child's callback so both
        /// paths recompute the pack button's visibility.
        /// </summary>
        private void RefreshButton()
        {
            NotifyPropertyChanged(o => o.IsShowPackButton);
        }
        #endregion

        #region 按钮
        /// <summary>
        /// Unpack and pack commands read the current view models set by SearchProduct.
        /// </summary>
        public IViewCommand UnpackCommand
        {
            get { return new ActionCommand(ConfirmCaseProductUnpack); }
        }
        public IViewCommand PackCommand
        {
            get { return new ActionCommand(ConfirmCaseProductPack); }
        }
        #endregion

        #region 输入框
        public IViewCommand ClearInputCommand
        {
            get
            {
                return new ActionCommand(obj=> 
                {
                    // Clears only the input; the currently loaded case or item view models stay on
                    // screen.
                    this.InputKey = string.Empty;
                });
            }
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// Resets the screen to its empty state; clearing the pack item also re-raises
        /// IsShowPackButton through its setter.
        /// </summary>
        public void Clean()
        {
            InputKey = string.Empty;
            CurrentCaseItemProductForPack = null;
            CurrentCaseProduct = null;
        }
        #endregion

        #region 操作执行
        public IViewCommand BackCommand
        {
            get
            {
                return new ActionCommand(obj =>
                    {//返回 需要刷新
                        // Sets OK before navigating back so the calling page can tell it should
                        // refresh.
                        CurrentPage.PageDialogResult = DialogResult.OK;
                        ViewLocator.Back();
                    });
            }
        }

        /// <summary>
        /// 拆包
        /// </summary>
        private void ConfirmCaseProductUnpack(object obj)
        {
            int count = 0;
            string message = "";
            // The decimal is turned into text and parsed as an int, so any fractional quantity
            // such as 2.5 fails here and gets the integer message.
            if (!int.TryParse(CurrentCaseProduct.CaseProductQuantity.ToString(), out count))
            {
                AppMessageBox.Show("拆包的大件商品数量必须为整数，请确认！".Localize());
                return;
            }
            else if (!(count > 0))
            {
                AppMessageBox.Show("大件商品数量输入错误，请确认！".Localize());
                return;
            }
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Format("· 拆分 {0} {1}【{2}】".Localize(), count, CurrentCaseProduct.CaseProductUnit, CurrentCaseProduct.ProductName));
            // The item line shows CaseItemProductQuantity, already kept at count times the ratio
            // by the CaseProductQuantity setter.
            sb.Append(string.Format("· 得到 {0} {1}【{2}】".Localize(), CurrentCaseProduct.CurrentCaseItemProduct.CaseItemProductQuantity, CurrentCaseProduct.CurrentCaseItemProduct.CaseItemProductUnit, CurrentCaseProduct.CurrentCaseItemProduct.ProductName));
            // Cancel or closing the dialog does nothing further; the service is called only on OK.
            if (AppMessageBox.Show(sb.ToString(), "组装拆分".Localize(), "确定".Localize(), "取消".Localize()) == System.Windows.Forms.DialogResult.OK)
            {
                IProductPackService productPackSvc = ObjectsContainer.GetObject<IProductPackService>();
                //拆包
                bool flag = productPackSvc.UnpackManually(new UnPackProductRequestModel
                    {
                        syncVersion = "USE_SYSTEM_NOTIFYCATION_SYNC",
                        unpackDto = new UnPackDto()
                        {
                            unPackUid = UIdGenerator.CreateNew(),
                            toUnpackItems = new List<UnPackItemDto>() { new UnPackItemDto() { 
                                // The request carries one item: the case product's uid and the
                                // validated integer count, under a freshly generated unpack uid.
                                productUid = CurrentCaseProduct.CaseProductUid,
                                unpackQuantity = count
                            } }
                        }
                    }, out message);
                // On success the case view model and input are cleared so the next scan starts
                // fresh.
                if (flag)
                {
                    AppMessageBox.Show("拆包成功！".Localize());
                    CurrentCaseProduct = null;
                    InputKey = string.Empty;
                }
                else
                {
                    // The service's own message is preferred; the generic failure text is used
                    // only when it returns none.
                    if (string.IsNullOrEmpty(message))
                        AppMessageBox.Show("拆包失败！".Localize());
                    else
                        AppMessageBox.Show(message);
                }
            }
        }

        /// <summary>
        /// 组装物品
        /// </summary>
        private void ConfirmCaseProductPack(object obj)
        {
            int count = 0;
            string message = "";
            // Same decimal-to-int round trip as unpacking, applied to the target case quantity.
            if (!int.TryParse(CurrentCaseItemProductForPack.CurrentCaseProductForPack.CaseProductQuantity.ToString(), out count))
            {
                AppMessageBox.Show("组装的大件商品数量必须为整数，请确认！".Localize());
                return;
            }
            else if (!(count > 0))
            {
                AppMessageBox.Show("小件商品数量输入错误，请确认！".Localize());
                return;
            }
            StringBuilder sb = new StringBuilder();
            // The first line shows the item quantity consumed, the second the case quantity
            // produced.
            sb.AppendLine(string.Format("· 组装 {0} {1}【{2}】".Localize(), CurrentCaseItemProductForPack.CaseItemProductQuantity, CurrentCaseItemProductForPack.CaseItemProductUnit, CurrentCaseItemProductForPack.ProductName));
            sb.Append(string.Format("· 得到 {0} {1}【{2}】".Localize(), CurrentCaseItemProductForPack.CurrentCaseProductForPack.CaseProductQuantity, CurrentCaseItemProductForPack.CurrentCaseProductForPack.CaseProductUnit, CurrentCaseItemProductForPack.CurrentCaseProductForPack.ProductName));
            if (AppMessageBox.Show(sb.ToString(), "组装拆分".Localize(), "确定".Localize(), "取消".Localize()) == System.Windows.Forms.DialogResult.OK)
            {
                IProductPackService productPackSvc = ObjectsContainer.GetObject<IProductPackService>();
                // The request names only the target case product, a new pack uid and the case
                // quantity as the decimal value; it uses the backing field, which is the same
                // object validated above.
                bool flag = productPackSvc.PackProduct(new PackProductRequestModel
                    {
                        syncVersion = "USE_SYSTEM_NOTIFYCATION_SYNC",
                        packToCaseProductUid = currentCaseItemProductForPack.CurrentCaseProductForPack.CaseProductUid,
                        packUid = UIdGenerator.CreateNew(),
                        packToCaseProductQuantity = currentCaseItemProductForPack.CurrentCaseProductForPack.CaseProductQuantity,
                    }, out message);
                // On success the pack state is cleared, which through the setter also hides the
                // pack button.
                if (flag)
                {
                    AppMessageBox.Show("组装成功！".Localize());
                    CurrentCaseItemProductForPack = null;
                    InputKey = string.Empty;
                }
                else
                {
                    if (string.IsNullOrEmpty(message))
                        AppMessageBox.Show("组装失败！".Localize());
                    else
                        AppMessageBox.Show(message);
                }
            }
        }
        #endregion

        #region 图片资源
        /// <summary>
        /// Backing fields for the checked and unchecked images of the unpack and assemble choices,
        /// filled once at construction.
        /// </summary>
        private ImageSource checkUnpacking;
        private ImageSource unCheckUnpacking;
        private ImageSource checkAssemble;
        private ImageSource unCheckAssemble;
        public ImageSource CheckUnpacking
        {
            get
            {
                return this.checkUnpacking;
            }
            set
            {
                this.checkUnpacking = value;
                base.NotifyPropertyChanged((ProductPackViewModel o) => o.CheckUnpacking);
            }
        }
        public ImageSource UnCheckUnpacking
        {
            get
            {
                return this.unCheckUnpacking;
            }
            set
            {
                this.unCheckUnpacking = value;
                base.NotifyPropertyChanged((ProductPackViewModel o) => o.UnCheckUnpacking);
            }
        }
        public ImageSource CheckAssemble
        {
            get
            {
                return this.checkAssemble;
            }
            set
            {
                this.checkAssemble = value;
                base.NotifyPropertyChanged((ProductPackViewModel o) => o.CheckAssemble);
            }
        }
        public ImageSource UnCheckAssemble
        {
            get
            {
                return this.unCheckAssemble;
            }
            set
            {
                this.unCheckAssemble = value;
                base.NotifyPropertyChanged((ProductPackViewModel o) => o.UnCheckAssemble);
            }
        }
        #endregion
        /// <summary>
        /// Loads all four images by resource name; each setter raises its own change notification.
        /// </summary>
        private void InitImageSource()
        {
            CheckUnpacking = PeltaLin.Domain.Objects.ResourceManager.GetImageSourceWithDefaultResources("Images.Product.CheckUnpacking.png");
            UnCheckUnpacking = PeltaLin.Domain.Objects.ResourceManager.GetImageSourceWithDefaultResources("Images.Product.UnCheckUnpacking.png");
            CheckAssemble = PeltaLin.Domain.Objects.ResourceManager.GetImageSourceWithDefaultResources("Images.Product.CheckAssemble.png");
            UnCheckAssemble = PeltaLin.Domain.Objects.ResourceManager.GetImageSourceWithDefaultResources("Images.Product.UnCheckAssemble.png");
        }

        public ProductPackViewModel()
        {
            // Images are loaded at construction so bindings have them before any search.
            this.InitImageSource();
        }
    }

    /// <summary>
    /// Display state for the case product being split, holding the item product it yields and the
    /// case-to-item ratio that links their quantities.
    /// </summary>
    public class CaseProductViewModel : BaseWinFormViewModel<CaseProductViewModel>
    {
        /// <summary>
        /// 大件商品名称
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// 大件商品编码
        /// </summary>
        public long CaseProductUid { get; set; }

        /// <summary>
        /// 大件商品单位
        /// </summary>
        public string CaseProductUnit { get; set; }

        /// <summary>
        /// 比例
        /// </summary>
        private decimal ratio { get; set; }

        private string caseProductName;
        /// <summary>
        /// 大件商品名称
        /// </summary>
        public string CaseProductName
        {
            get { return caseProductName; }
            set
            {
                caseProductName = value;
                NotifyPropertyChanged(o => o.CaseProductName);
            }
        }
        private string caseProductSepcName;
        /// <summary>
        /// 大件商品规格名称
        /// </summary>
        public string CaseProductSepcName
        {
            get { return caseProductSepcName; }
            set
            {
                caseProductSepcName = value;
                NotifyPropertyChanged(o => o.CaseProductSepcName);
            }
        }
        private string caseProductStockInfo;
        /// <summary>
        /// 大件商品库存信息
        /// </summary>
        public string CaseProductStockInfo
        {
            get { return caseProductStockInfo; }
            set
            {
                caseProductStockInfo = value;
                NotifyPropertyChanged(o => o.CaseProductStockInfo);
            }
        }

        private bool isCaseProductHasSpecs;
        /// <summary>
        /// 大件商品是否含规格
        /// </summary>
        public bool IsCaseProductHasSpecs
        {
            get { return isCaseProductHasSpecs; }
            set
            {
                isCaseProductHasSpecs = value;
                NotifyPropertyChanged(o => o.IsCaseProductHasSpecs);
            }
        }

        private decimal caseProductQuantity;
        /// <summary>
        /// 大件商品数量
        /// </summary>
        public decimal CaseProductQuantity
        {
            get { return caseProductQuantity; }
            set
            {
                // Stores the case count and, once the child exists, rewrites its quantity as count
                // times ratio; for ratio 12, entering 5 sets the item quantity to 60.
                caseProductQuantity = value;
                if (CurrentCaseItemProduct != null)
                    CurrentCaseItemProduct.CaseItemProductQuantity = caseProductQuantity * ratio;
                NotifyPropertyChanged(o => o.CaseProductQuantity);
            }
        }

        private CaseItemProductViewModel currentCaseItemProduct;
        /// <summary>
        /// 当前拆分的小件信息
        /// </summary>
        public CaseItemProductViewModel CurrentCaseItemProduct
        {
            get { return currentCaseItemProduct; }
            set
            {
                currentCaseItemProduct = value;
                NotifyPropertyChanged(o => o.CurrentCaseItemProduct);
            }
        }

        public CaseProductViewModel(Product p, decimal qty)
        {
            // A non-empty attribute5 marks the product as having specs, which selects how the name
            // and spec labels are filled.
            IsCaseProductHasSpecs = !string.IsNullOrEmpty(p.attribute5);
            if (IsCaseProductHasSpecs)
            {
                CaseProductName = string.Format("品名：{0}".Localize(), p.name);
                CaseProductSepcName = string.Format("规格：{0}".Localize(), p.attribute6);
            }
            else
            {
                // Without specs the name goes into the spec label and CaseProductName stays null.
                CaseProductSepcName = string.Format("品名：{0}".Localize(), p.name);
            }
            CaseProductStockInfo = string.Format("库存：{0} {1}".Localize(), p.stock, p.baseUnitName);
            // Assigned before the ratio and before any child exists, so this first set does not
            // touch an item quantity; SearchProduct sets the child's quantity directly instead.
            CaseProductQuantity = 1;
            ratio = qty;
            CaseProductUid = p.uId;
            CaseProductUnit = p.baseUnitName;
            ProductName = p.name;
        }
    }

    /// <summary>
    /// Display state for the item product produced by splitting; its quantity is rewritten by the
    /// parent case view model when the case quantity changes.
    /// </summary>
    public class CaseItemProductViewModel : BaseWinFormViewModel<CaseItemProductViewModel>
    {
        /// <summary>
        /// 小件商品名称
        /// </summary>
        public string ProductName { get; set; }

        private string caseItemProductUnit;
        /// <summary>
        /// 小件商品单位
        /// </summary>
        public string CaseItemProductUnit
        {
            get { return caseItemProductUnit; }
            set
            {
                caseItemProductUnit = value;
                NotifyPropertyChanged(o => o.CaseItemProductUnit);
            }
        }

        private string caseItemProductName;
        /// <summary>
        /// 小件商品名称
        /// </summary>
        public string CaseItemProductName
        {
            get { return caseItemProductName; }
            set
            {
                caseItemProductName = value;
                NotifyPropertyChanged(o => o.CaseItemProductName);
            }
        }

        private string caseItemProductStockInfo;
        /// <summary>
        /// 小件商品库存信息
        /// </summary>
        public string CaseItemProductStockInfo
        {
            get { return caseItemProductStockInfo; }
            set
            {
                caseItemProductStockInfo = value;
                NotifyPropertyChanged(o => o.CaseItemProductStockInfo);
            }
        }

        private decimal caseItemProductQuantity;
        /// <summary>
        /// 小件商品数量
        /// </summary>
        public decimal CaseItemProductQuantity
        {
            get { return caseItemProductQuantity; }
            set
            {
                caseItemProductQuantity = value;
                NotifyPropertyChanged(o => o.CaseItemProductQuantity);
            }
        }

        public CaseItemProductViewModel(Product p, decimal qty)
        {
            CaseItemProductName = string.Format("品名：{0}".Localize(), p.name);
            CaseItemProductStockInfo = string.Format("库存：{0} {1}".Localize(), p.stock, p.baseUnitName);
            // Starts at the quantity passed in, which SearchProduct gives as the ratio for one
            // case.
            CaseItemProductQuantity = qty;
            CaseItemProductUnit = p.baseUnitName;
            ProductName = p.name;
        }
    }
}
