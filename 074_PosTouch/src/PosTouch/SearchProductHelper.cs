/*
 * Turns a typed or scanned code into products for the current ticket, and checks whether a
 * quantity of a product may be sold. SearchProductByBarcode queries matching products: with one
 * match it reloads that product by uId, with several it raises a selector event and takes what the
 * selector returns, and with none it shows a message. CheckLimitedStockForProduct looks the
 * product up in a shared case-product dictionary; if it is there, the case is unpacked under a
 * waiting prompt and the resulting stock decides the answer. getQtyInCart totals one product's
 * quantity on the current ticket, counted in one of two ways chosen by a system setting.
 */
using PeltaLin.Domain;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PosTouch.ViewModels;
using PosTouch.ViewModels.Products;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Web;
using System.Windows.Forms;
using PeltaLin.UIKit.Common;
using PeltaLin.UIKit.Controls;

namespace PosTouch
{
    class SearchProductHelper
    {
        //显示产品选择窗口
        public static List<Product> SearchProductByBarcode(IntPtr ownHandle, string barcode,
            bool isOrder, string sqlWhere, bool isHide = false)
        {
            List<Product> lstProduct = new List<Product>();
            // An empty barcode skips the query and returns an empty list. Otherwise the attribute9
            // filter, with NULL counted as 0, is put first, and any caller filter is joined to it
            // with And.
            if (barcode.Length > 0)
            {
                //判断条码类型
                sqlWhere = " IFNULL(attribute9,0) Not In('1','3') " + (string.IsNullOrEmpty(sqlWhere) ? string.Empty : " And " + sqlWhere);

                //排除被隐藏的产品
                List<Product> ds = ProductManager.GetProductMatching(barcode, isOrder, isHide, false, sqlWhere, true);

                //查询内容，分三种情况 
                Product dr = null;
                // The first match is kept for the single-hit case; with two or more matches the
                // selector result is used instead and dr is cleared so the reload below is
                // skipped.
                if (ds != null && ds.Count > 0)
                {
                    dr = ds[0];
                    //通用编号下挂到多个商品时，弹出窗口选择
                    if (ds.Count > 1)
                    {
                        //弹出窗体选择要加入的产品
                        lstProduct = searchProduct(barcode, ds, ownHandle);
                        //清空普通输入的产品
                        dr = null;
                    }
                }
                else//未找到 弹出提示信息
                {
                    // No match leaves the returned list empty after the message.
                    AppMessageBox.Show("查无此商品！", FormStartPosition.CenterScreen, null);
                }

                //普通直接输入查询，将此产品加入列表
                if (dr != null && (long)dr.uId > 0)
                {
                    // The match is reloaded by uId, and only when that uId is positive, so the
                    // list gets the full product record rather than the query row.
                    Product products = ProductManager.GetProductByUId(dr.uId);
                    lstProduct.Add(products);
                }
            }

            return lstProduct;
        }

        //显示产品选择窗口
        private static List<Product> searchProduct(string barcode, List<Product> dsProducts, IntPtr intPtr)
        {
            List<Product> lstProduct = new List<Product>();
            // ReturnProducts is read inside the using block, before rtParam is disposed.
            using (SearchProductF5Param rtParam = new SearchProductF5Param())
            {
                if (dsProducts != null)
                {
                    rtParam.CurrBarCode = barcode;
                    rtParam.CurrentProducts = dsProducts;
                }

                var eventQL = new RequestProductSelectorEvent();
                var eventArgs = new RequestProductSelectorEventArgs
                {
                    ProductSelectorDialogStyle = ProductSelectorDialogStyle.DefaultDialog,
                    SearchProductF5Param = rtParam
                };
                eventArgs.OwnerHandle = intPtr;

                // After the event is raised, the selection is read back from
                // rtParam.ReturnProducts; a null or empty result leaves the empty list.
                eventQL.RaiseEvent(eventArgs);
                if (rtParam.ReturnProducts?.Count > 0)
                    lstProduct = rtParam.ReturnProducts;
            }

            return lstProduct;
        }
        /// <summary>
        /// 判断商品是否为限量DF
        /// 是的话并判断拆包来补充库存
        /// </summary>
        public static bool CheckLimitedStockForProduct(Product product, decimal qty, out ProductStock productStock, string operateType = "SELL")
        {
            // The product's own values seed the stock result, so these are what the out parameter
            // carries unless an unpack result replaces them.
            ProductStock pStock = new ProductStock()
            {
                productUid = product.uId,
                buyPrice = product.buyPrice,
                stock = product.stock,
            };

            // The finally block assigns productStock on every return path, including when an
            // exception escapes.
            try
            {
                long productUId = product.uId;

                //限量DF商品的售卖判断,在seProductM中拿到之前存在Shell的用变量来代替，在app生命周期一直存在
                Dictionary<long, CaseProductItemForRetail> shell = CaseProductItemForRetailManagerEx.DictCaseProductItem;

                bool stockBelowZero = GlobalProperty.UserOption.DisableSaleWithStockBelowZero();
                if (!shell.ContainsKey(productUId))
                {
                    // A product with no case entry returns true if DisableSaleWithStockBelowZero
                    // is set, if attribute9 equals the KA code, or if its uId is in the sell-off
                    // list.
                    return (stockBelowZero || product.attribute9 == ((int)ProductAttribute9.KA).ToString() || PosTouch.ViewModels.Products.SellOffViewModel.Current().SellOffProductUids?.Contains(product.uId) == true);
                }

                CaseProductItemForRetail item = shell[productUId];
                // The unpack runs inside WaitingWorkerThread.Lock with the unpacking prompt, and
                // the lambda's result becomes the method's result.
                return WaitingWorkerThread.Lock(TextPromptStandard.ProductUnpackingTitle,
                    TextPromptStandard.ProductUnpackingMessage, () =>
                    {
                        Dictionary<long, ProductStock> productStockList = CaseProductItemForRetailManager
                            .UnPackByNeedStock(item.uid, productUId, qty, operateType);

                        // A null unpack result returns false.
                        if (productStockList == null)
                        {
                            return false;
                        }
                        else if (productStockList.ContainsKey(productUId))//判断能不能拿到拆包补充库存后的库存
                        {
                            pStock = productStockList[productUId];
                            if (pStock != null)
                            {
                                // With the setting off, the unpacked buy price is copied and false
                                // is returned whatever the stock.
                                if (!stockBelowZero)
                                {
                                    if (pStock.buyPrice != null)
                                        product.buyPrice = (decimal)pStock.buyPrice;
                                    return false;
                                }

                                // For example, with qty 5, an unpacked stock of 3 returns true; a
                                // stock of 6 copies the buy price and returns false.
                                if (pStock.stock < qty) //拆包补充库存后的库存还是小于输入数量
                                {
                                    return true;
                                }
                                else
                                {
                                    if (pStock.buyPrice != null)
                                        product.buyPrice = (decimal)pStock.buyPrice;
                                }
                            }
                            return false;
                        }
                        else
                        {
                            // An unpack result that lacks this product returns true.
                            return true;
                        }
                    });

            }
            finally
            {
                productStock = pStock;
            }

        }

        //获取当前扫描商品数(根据开关判断是否按产品类型累加)
        private static decimal getQtyInCart(long id)
        {
            decimal QtyInCart = 0;
            ISystemSettingRepository systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            //消费者计数关闭
            if (systemSettingRepository.GetValue(SystemSettingKey.ConsumerCountAddOfByProductProperty) == "1")//按开关  分别 获取每种商品类型的数量
            {
                // With the setting at "1", the total is taken over items whose BelongProduct has
                // this uId.
                foreach (V_TicketItem item in GlobalProperty.CURRENTTICKET.Items)
                {
                    if (item.BelongProduct != null && item.BelongProduct.uId == id)
                    {
                        QtyInCart += item.Quantity;
                    }
                }
            }
            else
            {
                var result = GlobalProperty.CURRENTTICKET.Items.Find(T => T.ProductUId == id);
                // A quantity waiting in AWAITCASEITEM is used only when the ticket has no line for
                // the product. For example, awaiting 4 with ticket lines of 2 and 3 gives 5.
                if (GlobalProperty.AWAITCASEITEM?.ContainsKey(id) ?? false)
                {
                    //拆包中的数量单独判断
                    QtyInCart = GlobalProperty.AWAITCASEITEM[id];
                }
                if (result != null)
                {
                    QtyInCart = GlobalProperty.CURRENTTICKET.Items.Where(T => T.ProductUId == id).Sum(T => T.Quantity);
                }
            }
            return QtyInCart;
        }

    }
}
