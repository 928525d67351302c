/*
 * Builds the data for a per-store stock view of one product. It loads the product for its image,
 * barcode and a combined color/size text. It then queries the per-account stock list for that
 * product and fills a display list and a total. All work happens in the constructor, and these
 * auto-properties raise no change notifications.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PosTouch;
using PosTouch.DAL;
using System;
using System.Collections.Generic;

namespace PeltaLin.ProductModule
{
    public class StockInBrotherStoreViewModel: Bindable
    {
        public StockInBrotherStoreViewModel(long productUId)
        {
            Product product = ProductService.GetProductByUId(productUId);
            //产品图片处理
            this.ProductImage = Domain.Objects.ProductImage.GetProductImageSourceWithIndustryVersion(product?.path, false, true);
            this.ProductImagePath = product?.path;
            //颜色/尺寸处理
            List<string> colorAndSizeList = new List<string>();
            // Attribute values of y or n, in any case, are skipped; others are lowercased and
            // joined, so Red and XL become red/xl. If neither is kept, ColorAndSize stays null.
            if(!string.IsNullOrEmpty(product?.attribute1)) 
            {
                string attr= product?.attribute1.ToLower();
                if(attr !="y" && attr!="n")
                    colorAndSizeList.Add(attr);
            }
            if(!string.IsNullOrEmpty(product?.attribute2))
            {
                string attr = product?.attribute2.ToLower();
                if (attr != "y" && attr != "n")
                    colorAndSizeList.Add(attr);
            }
            if(colorAndSizeList.Count>0)
                this.ColorAndSize = string.Join("/",colorAndSizeList);

            //条码
            this.ProductBarcode = product?.barcode ?? "";

            List<StockInBrotherStore> lstStockInBrotherStore = new List<StockInBrotherStore>();
            var msg = "";

            // The query runs inside the lambda given to WaitingWorkerThread.LockForWPF with a
            // localized waiting message. The list and msg it assigns are read after the call, and
            // its return value reports whether any rows came back.
            WaitingWorkerThread.LockForWPF("系统正在进行读取门店库存，请稍后...".Localize(), () =>
            {
                QueryStockInBrotherStoreRequestModel queryStockInBrotherStoreRequestModel = new QueryStockInBrotherStoreRequestModel(SecurityContext.Account);
                queryStockInBrotherStoreRequestModel.productUid = productUId;
                lstStockInBrotherStore = ProductManagerCommon.GetStockInBrotherStore(queryStockInBrotherStoreRequestModel,out msg);
                // The row for the signed-in account is removed when the cashier check for
                // ViewProductUntaxedCost fails. It is then left out of both the list and the
                // total.
                var q = lstStockInBrotherStore?.Find(T => T.account == SecurityContext.Account.Account);
                if (q != null && !ModuleMainCommon.CashierAuthentication(false, new CashierAuthVerify(CashierAuthKey.ViewProductUntaxedCost, false, 1L)))
                {
                    lstStockInBrotherStore.Remove(q);
                }
                return lstStockInBrotherStore != null && lstStockInBrotherStore.Count > 0;
            });

            // Each row shows company and account separated by a space. The total adds the raw
            // decimal stocks, so 3 and 5.5 give 8.5 before conversion to text.
            if (lstStockInBrotherStore != null && lstStockInBrotherStore.Count > 0)
            {
                List<BrotherStoreItemViewModel> lstBrotherStoreItem = new List<BrotherStoreItemViewModel>();
                decimal total = new decimal();
                foreach (StockInBrotherStore model in lstStockInBrotherStore)
                {
                    lstBrotherStoreItem.Add(new BrotherStoreItemViewModel() { DisplayName = model.company + " " + model.account , Stock=AppConvert.ToString(model.stock)});
                    total = total + model.stock;
                }
                this.StockInBrotherList = lstBrotherStoreItem;
                this.TotalStock = AppConvert.ToString(total);
            }
            else
            {
                // With no rows, the service message, if any, is shown centered on screen, and the
                // list and total stay null.
                if (!string.IsNullOrEmpty(msg))
                    AppMessageBox.Show(msg, System.Windows.Forms.FormStartPosition.CenterScreen);
            }
        }
        /// <summary>
        /// 库存
        /// </summary>
        public List<BrotherStoreItemViewModel> StockInBrotherList { get; set; }

        /// <summary>
        /// 产品图片路径
        /// </summary>
        public string ProductImagePath { get; set; }

        /// <summary>
        /// 产品图片ImageSource
        /// </summary>
        public System.Windows.Media.ImageSource ProductImage { get; set; }

        /// <summary>
        /// 颜色/尺寸
        /// </summary>
        public string ColorAndSize { get; set; }

        /// <summary>
        /// 产品条码
        /// </summary>
        public string ProductBarcode { get; set; }

        /// <summary>
        /// 总库存
        /// </summary>
        public string TotalStock { get; set; }
    }

    /// <summary>
    /// One display row: the store label and its stock already converted to text.
    /// </summary>
    public class BrotherStoreItemViewModel: Bindable
    {
        public string DisplayName { get; set; }
        public string Stock { get; set; }
    }
}
