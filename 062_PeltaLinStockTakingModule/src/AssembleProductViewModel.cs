/*
 * Backs a dialog that converts stock between a case product and the item product it contains, and
 * also serves the desktop stock-taking and discard editing screens. The constructor stores both
 * products, the number of items per case, the page type and the discard-reason flag, then LoadData
 * fills in the image, the stock text and the title. The user enters a number of cases in
 * AssembQuantity, and Quantity derives the matching item count from it. The host sets Confirm and
 * Close, and the commands run them.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PosTouch;
using PosTouch.DAL;
using System;
using System.Collections.Generic;
using System.Windows.Markup;
using System.Windows.Media;

namespace PeltaLin.StockTakingModule
{
    /// <summary>
    /// 商品库存包装转换ViewModel,也是库存盘点和报损的电脑端ViewModel
    /// </summary>
    internal class AssembleProductViewModel : Bindable
    {
        public Action Confirm;
        public Action Close;

        public List<DiscardReason> DiscardReasons { get; set; } = new List<DiscardReason>();

        public AssembleProductViewModel(Product product, Product assembItemProdut, decimal caseItemProductQuantity, EditPageTypeEx editPageType = EditPageTypeEx.StockTaking, AssembleProductModuleArgs moduleArgs = null)
        {
            this.AssembProduct = product;
            this.AssembItemProduct = assembItemProdut;
            this.CaseItemProductQuantity = caseItemProductQuantity;
            this.EditPageType = editPageType;
            this.IsShowDiscardReasons = moduleArgs?.IsShowDiscardReasons ?? false;
            LoadData();
        }

        private void LoadData()
        {
            var cashierSrv = ObjectsContainer.GetObject<ICashierServices>();
            cashierSrv.Authentication(CashierAuthKey.SHOWSTOCKED, false);

            // Without an item product, LoadData stops here, so the image, stock text, title and
            // discard reasons keep their defaults.
            if (AssembItemProduct == null)
                return;

            var imagePath = AssembItemProduct?.path;
            if (string.IsNullOrEmpty(imagePath))
            {
                // If the product has no image path of its own, the image is looked up by
                // attribute4. The path stays null when the repository has no match.
                imagePath = ObjectsContainer.GetObject<IProductImageRepository>().GetImagePathBySpu(AssembItemProduct?.attribute4)?.path;
            }
            this.ProductImage = Domain.Objects.ProductImage.GetProductImageSourceWithIndustryVersion(imagePath);
            this.ProductImagePath = imagePath;

            // The stock figure is shown only when the cashier has the SHOWSTOCKED permission.
            // Otherwise it is masked as "**".
            if (cashierSrv.Authentication(CashierAuthKey.SHOWSTOCKED, false))
            {
                this.ProductStock = AssembItemProduct.stock.ToString();
            }
            else
            {
                this.ProductStock = "**";
            }

            // Discard reasons are loaded only in DiscardInventory mode. Whether they are shown is
            // controlled separately by IsShowDiscardReasons from the module args.
            if (this.EditPageType == EditPageTypeEx.DiscardInventory)
            {
                this.DiscardReasons.AddRange(DiscardInventoryService.GetDiscardReason());
                this.Title = "报损".Localize();
            }
            else
            {
                this.Title = "多包装商品库存换算".Localize();
            }
        }

        public string Barcode => AssembItemProduct.barcode;
        public string ProductName => AssembItemProduct.name;
        public string ProductUnitName => AssembItemProduct.baseUnitName;
        public ImageSource ProductImage { get; set; }
        public string ProductImagePath { get; set; }
        public string ProductStock { get; set; }

        public string AssembProductUnitName => AssembProduct.baseUnitName;
        public decimal CaseItemProductQuantity { get; set; }
        /// <summary>
        /// Quantity is the total in item units. For example, 3 cases with 12 items per case gives
        /// 36. It has no backing field, so the AssembQuantity setter raises its change
        /// notification.
        /// </summary>
        public decimal Quantity => assembQuantity * CaseItemProductQuantity;

        Domain.Objects.Product AssembProduct;
        Domain.Objects.Product AssembItemProduct;
        decimal assembQuantity;
        public decimal AssembQuantity
        {
            get { return assembQuantity; }
            set
            {
                assembQuantity = value;
                this.RaiseNotifyPropertyChanged("AssembQuantity");
                this.RaiseNotifyPropertyChanged("Quantity");
            }
        }

        PosTouch.DiscardReason selectDiscardReason;

        public Domain.Objects.EditPageTypeEx EditPageType { get; set; }
        /// <summary>
        /// 是否显示报损原因,只有报损才有
        /// </summary>
        public bool IsShowDiscardReasons { get; set; }
        public string Title { get; set; }
        public DiscardReason SelectDiscardReason
        {
            get => selectDiscardReason;
            set
            {
                selectDiscardReason = value;
                RaiseNotifyPropertyChanged("SelectDiscardReason");
            }
        }

        /// <summary>
        /// A new command is built on every read. Confirm is cleared after it runs, so a repeated
        /// click does nothing unless the host sets it again.
        /// </summary>
        public IViewCommand ConfirmCommand => new ActionCommand((obj) =>
        {
            Confirm?.Invoke();
            Confirm = null;
        });

        /// <summary>
        /// Close is cleared after it runs, in the same way as Confirm.
        /// </summary>
        public IViewCommand BackCommand => new ActionCommand((obj) =>
        {
            Close?.Invoke();
            Close = null;
        });
    }
}
