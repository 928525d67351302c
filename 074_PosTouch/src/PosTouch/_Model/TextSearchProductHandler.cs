/*
 * Turns a keyword typed at the till into cart lines through the ShoppingcartInstance given to the
 * constructor. IsProductCode runs only when the fuzzy product-code setting matches, normalises the
 * keyword with StringHelper.ToDBC and builds a BarcodeInfo, excluding products hidden from orders.
 * AppendBarcodeInfo then branches on the result. With no match it either offers to create the
 * product or shows a toast, depending on a system setting. With several matches it opens a
 * multi-select picker and adds each chosen product; with one match it adds barcodeInfo.UseProduct.
 */
using Newtonsoft.Json;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.TraceLog.Models;
using PeltaLin.Infrastructure.TraceLog.Services;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PosTouch.RV;
using PosTouch.ViewModels;
using PosTouch.ViewModels.Auth;
using PosTouch.ViewModels.TicketViewModels.TicketItemForRetail;
using PosTouch.Views.ChildViews.Ticket;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using MessageBox = System.Windows.MessageBox;
using UserControl = System.Windows.Controls.UserControl;

namespace PosTouch._Model
{
    internal class TextSearchProductHandler
    {
        private ShoppingcartInstance _shoppingcartInstance;

        public TextSearchProductHandler(ShoppingcartInstance shoppingcartInstance)
        {
            _shoppingcartInstance = shoppingcartInstance;
        }

        /// <summary>
        /// Returns false with barcodeInfo null for an empty keyword or when the setting check
        /// fails. It returns true only when the built BarcodeInfo has at least one product, and
        /// even on false barcodeInfo may hold the built object.
        /// </summary>
        public bool IsProductCode(string keyword, out BarcodeInfo barcodeInfo)
        {
            barcodeInfo = null;

            if (string.IsNullOrEmpty(keyword))
            {
                return false;
            }

            var ps = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
            //开启模糊匹配输入商品编码
            if (!ps.EqualsValue(SystemSettingKey.MScan, "1", "1")) return false;
            var input = StringHelper.ToDBC(keyword);

            var builder = new ProductBarcodeBuilder();
            var options = SearchProductOptionsByKeyword.GetKeywordSaleRangeOptions();
            options.ExcludeHideFromOrder = true;
            barcodeInfo = builder.Build(input, options);

            return barcodeInfo != null && barcodeInfo.Products != null && barcodeInfo.Products.Count() > 0;
        }

        /// <summary>
        /// hwnd owns the prompt and toast windows. The return value is true only when a product was
        /// actually added, or when the multi-match path ran its checkout.
        /// </summary>
        public bool AppendBarcodeInfo(IntPtr hwnd, string keyword, BarcodeInfo barcodeInfo, ShoppingcartCheckoutMode checkoutMode)
        {
            var input = StringHelper.ToDBC(keyword);
            if (barcodeInfo == null || barcodeInfo.Products == null || barcodeInfo.Products.Count() == 0)
            {
                //添加商品
                var winIdentity = InstanceFactory.Current.GetInstance<IMessageController>();
                winIdentity.SetOwner(hwnd);
                string msg = "";
                //读取后台系统设置“款台查无商品时弹出新增商品界面”
                var systemSettingPo = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
                // "0" asks whether to create the product, "1" shows a toast, and any other value
                // shows nothing; each of these paths returns false, except a confirmed create,
                // which returns the result of the cart add.
                var addProductStr = systemSettingPo.GetValue(SystemSettingKey.AddProductAndPop, "0");
                if (addProductStr == "0")
                {
                    msg = "没有找到匹配的商品，是否新增该商品".Localize();
                    if (winIdentity.OKCancel(msg, "提示".Localize(), "新增商品".Localize(), "取消".Localize()) == PeltaLin.UIKit.Controls.MessageBoxResult.OK)
                    {
                        //  新增商品逻辑
                        var product = AddProduct(hwnd, keyword);
                        if (product == null) return false;
                        var aproductModel = new AddProductModel(product);
                        return _shoppingcartInstance.AddProductWithDefaultQuantity(aproductModel, checkoutMode);
                    }
                }
                else if (addProductStr == "1")
                {
                    msg = "没有找到匹配的商品!".Localize();
                    winIdentity.ToastWindow(hwnd, msg);
                }
                return false;
            }
            else
            {
                if (barcodeInfo != null)
                {
                    var products = barcodeInfo.Products;
                    // With more than one match, the user picks in a dialog. Each selection is
                    // added with checkout mode Unknow and then checkout runs once with the
                    // caller's mode; for example, choosing 2 of 3 matches gives two adds and one
                    // checkout. The results of the individual adds are not checked.
                    if (products != null && products.Count() > 1)
                    {
                        products = SearchProduct(input, products.ToList());
                        if (products == null || products.Count() == 0)
                        {
                            return false;
                        }

                        foreach (var product in products)
                        {
                            var aproductModel = new AddProductModel(product);
                            _shoppingcartInstance.AddProductWithDefaultQuantity(aproductModel, ShoppingcartCheckoutMode.Unknow);
                        }
                        _shoppingcartInstance.Checkout(checkoutMode);
                        return true;
                    }
                    // With a single match, UseProduct is added rather than Products. Combo item
                    // stock is loaded onto it first, and the add model is built from the whole
                    // BarcodeInfo.
                    var product1 = barcodeInfo.UseProduct;
                    if (product1 != null)
                    {
                        var productRepo = InstanceFactory.Current.GetInstance<IProductRepository>();
                        productRepo.SetProductCombProductItemStock(new[] { product1 });
                        var aproductModel = new AddProductModel(barcodeInfo);
                        return _shoppingcartInstance.AddProductWithDefaultQuantity(aproductModel, checkoutMode);
                    }
                }
                return false;
            }
        }

        private IEnumerable<Product> SearchProduct(string barcode, List<Product> dsProducts)
        {
            V_Ticket ticket = GlobalProperty.CURRENTTICKET;

            using (frmSearchProduct frm = new frmSearchProduct())
            {
                var UserConfigrepository = ObjectsContainer.GetObject<IUserConfigRepository>();
                frm.IsMultiSelect = true;
                frm.NotSelectHideProduct = true;
                frm.ParentFormFlag = 1;
                frm.IsMainForm = true;
                // Auto search is on only for a non-empty barcode with no preset products; from
                // AppendBarcodeInfo more than one product is always passed, so it stays off there.
                frm.EnableAutoSearch = !String.IsNullOrEmpty(barcode) && (dsProducts == null || dsProducts.Count == 0);
                frm.StartPosition = FormStartPosition.CenterScreen;
                frm.CurrBarCode = barcode;
                frm.CurrentProducts = dsProducts;
                //添加商品界面不显示分类是否收银端隐藏
                if (UserConfigrepository.EqualsValue(UserConfigKeys.CashAddProductIsCategoryHide, "0"))
                {
                    frm.IsCategoryHideFromClient = true;
                }

                // Returns the products chosen in the dialog on OK, and null on any other result.
                if (frm.ShowDialogEx() == DialogResult.OK)
                {
                    return frm.CurrentProducts;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null when the user config forbids adding products or the cashier fails
        /// authentication, in both cases after showing a message. Otherwise it raises the product
        /// editor event and reads the product back from the args.
        /// </summary>
        private Product AddProduct(IntPtr hwnd, string addProductInput = "")
        {
            Product product = null;
            var userConfigrepository = ObjectsContainer.GetObject<IUserConfigRepository>();
            if (userConfigrepository.EqualsValue(UserConfigKeys.CashAllowAddProduct, "0"))
            {
                AppMessageBox.Show("后台设置不允许门店新增商品！".Localize(), FormStartPosition.CenterScreen);
                return product;
            }
            var auth = new CashierAuthVerify(CashierAuthKey.IpadAddProduct, false, 1);
            if (!Authenticator.CashierAuthentication(false, auth))
            {
                AppMessageBox.Show("抱歉，您没有该权限！".Localize(), FormStartPosition.CenterScreen);
                return product;
            }
            var tryPlugin = new ProductEditorModuleArgs()
            {
                OwnerHandle = hwnd,
                productFromTypeEnum = ProductFromTypeEnum.Use_Ticket

            };
            // Numeric input according to IsNumber prefills the barcode, anything else prefills the
            // name; for example, "6901234" becomes barCode and "milk" becomes productName.
            if (!string.IsNullOrEmpty(addProductInput))
            {
                if (addProductInput.IsNumber())
                    tryPlugin.barCode = addProductInput;
                else
                    tryPlugin.productName = addProductInput;
            }
            new ProductEditorModuleEvent().RaiseEvent(tryPlugin);

            // The event handler reports its result through tryPlugin.product, and null stays null
            // when it leaves that unset.
            if (tryPlugin.product != null)
            {
                product = tryPlugin.product;
            }
            return product;
        }
    }
}
