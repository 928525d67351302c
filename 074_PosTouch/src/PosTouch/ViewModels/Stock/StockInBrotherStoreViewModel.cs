/*
 * Builds a screen model that shows one product's image, barcode and color/size label, plus its
 * stock in each store returned by the brother-store stock query. The constructor first reads the
 * product locally. It then runs the stock request inside a wait message. Next it drops the current
 * account's own row when cashier authorization fails. Finally it turns the remaining rows into
 * display items and sums their stock.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels.Auth;
using PeltaLin.Domain;
using System.Windows.Media;
using PosTouch.Service;

namespace PosTouch.ViewModels.Stock
{
    public class StockInBrotherStoreViewModel : Bindable
    {
        public StockInBrotherStoreViewModel(long productUId)
        {
            var product = ProductManager.GetProductByUId(productUId);
            ProductImage = PeltaLin.Domain.Objects.ProductImage.GetProductImageSourceWithIndustryVersion(product?.path, false, true);
            ProductImagePath = product?.path;
            var templist = new List<string>();
            var color = product?.attribute1;
            // Attribute values "y" or "n" (any case) are skipped; for example, attribute1 "Red"
            // and attribute2 "N" give ColorAndSize "red".
            if (!string.IsNullOrEmpty(color))
            {
                color = color.ToLower();
                if (color != "y" && color != "n")
                {
                    templist.Add(color);
                }
            }
            var size = product?.attribute2;
            if (!string.IsNullOrEmpty(size))
            {
                size = size.ToLower();
                if (size != "y" && size != "n")
                {
                    templist.Add(size);
                }
            }
            // When neither attribute qualifies, ColorAndSize is left unset.
            if (templist.Count > 0)
            {
                ColorAndSize = string.Join("/", templist);
            }
            ProductBarcode = product?.barcode ?? "";
            var lstStockInBrotherStore = new List<StockInBrotherStore>();
            var Msg = "";
            // The lambda fills the captured list and Msg, which the code after this call reads.
            WaitingWorkerThread.LockForWPF(LocalizeExtensions.Localize("系统正在进行读取门店库存，请稍后..."), () =>
            {
                var requestModel = new QueryStockInBrotherStoreRequestModel(SecurityContext.Account)
                {
                    productUid = productUId
                };
                lstStockInBrotherStore = ProductManagerCommon.GetStockInBrotherStore(requestModel, out Msg);
                // The row whose account equals the logged-in account is removed unless the cashier
                // passes the QueryStockInBrotherStore authorization.
                var storeInfo = lstStockInBrotherStore?.Find(T => T.account == SecurityContext.Account.Account);
                if (storeInfo != null && !Authenticator.CashierAuthentication(false, new CashierAuthVerify(CashierAuthKey.QueryStockInBrotherStore, false, 1L)))
                {
                    lstStockInBrotherStore.Remove(storeInfo);
                }
                return lstStockInBrotherStore != null && lstStockInBrotherStore.Count > 0;
            }, 0);
            if (lstStockInBrotherStore != null && lstStockInBrotherStore.Count > 0)
            {
                var lstBrotherStoreItemViewModel = new List<BrotherStoreItemViewModel>();
                // The total covers every remaining row; for example, stocks 3 and 5.5 give
                // TotalStock "8.5".
                decimal count = 0;
                foreach (var storeInfo in lstStockInBrotherStore)
                {
                    lstBrotherStoreItemViewModel.Add(new BrotherStoreItemViewModel
                    {
                        DisplayName = storeInfo.company + " " + storeInfo.account,
                        Stock = AppConvert.ToString(storeInfo.stock)
                    });
                    count += storeInfo.stock;
                }
                StockInBrotherList = lstBrotherStoreItemViewModel;
                TotalStock = AppConvert.ToString(count);
            }
            else
            {
                // If the list is null or empty, the list and total stay unset, and a message
                // appears only when the request returned text.
                if (!string.IsNullOrEmpty(Msg))
                {
                    AppMessageBox.Show(Msg, FormStartPosition.CenterScreen);
                }
            }
        }
        public List<BrotherStoreItemViewModel> StockInBrotherList { get; set; }
        public string ProductImagePath { get; set; }
        public ImageSource ProductImage { get; set; }
        public string ColorAndSize { get; set; }
        public string ProductBarcode { get; set; }
        public string TotalStock { get; set; }
    }
    /// <summary>
    /// One row per store, whose DisplayName is the company and account joined by a space.
    /// </summary>
    public class BrotherStoreItemViewModel : Bindable
    {
        public string DisplayName { get; set; }
        public string Stock { get; set; }
    }
}
