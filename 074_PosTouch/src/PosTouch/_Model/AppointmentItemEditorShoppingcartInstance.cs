/*
 * A shopping cart used while editing appointment items: it is built with base(false), reports true
 * for the stock-shortage ignore flag and false for publishing global cart-changed events.
 * ActivateCouponScanInputs saves the two fast coupon scan registrations, calls InitCouponInput,
 * and returns a scope whose Dispose puts the saved registrations back. When a third-party coupon
 * add succeeds, the items it brought in for the coupon's promotion combo group are wrapped in one
 * package built from that group. AddProductWithTicketItemEditor re-initialises the cart, checks
 * and prices the product, then opens the item editor dialog, and checks out only when the dialog
 * returns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PosTouch;
using PosTouch.ViewModels.TicketViewModels.TicketItemForRetail;
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.TraceLog.Models;
using PeltaLin.Infrastructure.TraceLog.Services;
using PosTouch.ViewModels;
using PosTouch.Views.ChildViews.Common;
using PosTouch.Views.ChildViews.Ticket;
using PosTouch.Views.ChildViews.Ticket.TicketItemEdtor.NewTicketItemEditor;
using System.Windows.Controls;
using System.Windows.Forms;
using NPOI.XSSF.UserModel;
using NPOI.HSSF.UserModel;
using PosTouch.RV;
using System.Windows;
using PosTouch.ViewModels.Auth;

namespace PosTouch._Model
{
    internal class AppointmentItemEditorShoppingcartInstance : ShoppingcartInstance
    {
        internal const string ShoppingcartInstanceKey = "AppointmentItemEditorShoppingcartInstance";

        protected override bool IgnoreProductStockShortage => true;

        internal AppointmentItemEditorShoppingcartInstance()
            : base(false)
        {
        }

        protected override bool PublishGlobalShoppingcartChangedEvent => false;

        /// <summary>
        /// Reads both current registrations before InitCouponInput runs, so the returned scope can
        /// restore them; callers should wrap the scope in a using block so Dispose runs even when
        /// scanning throws.
        /// </summary>
        internal IDisposable ActivateCouponScanInputs()
        {
            var previousPeltaLinCouponInput = InstanceFactory.Current.GetInstance<IFastCouponScan>("pospalcoupon", true);
            var previousThirdCouponInput = InstanceFactory.Current.GetInstance<IFastCouponScan>("thirdCoupon", true);

            InitCouponInput();

            return new CouponScanInputScope(previousPeltaLinCouponInput, previousThirdCouponInput);
        }

        /// <summary>
        /// Only logs a warning when the cart is null; it neither creates a cart nor stops the
        /// caller.
        /// </summary>
        internal override void EnsureCurrentShoppingcartForFastCouponScan(string stage)
        {
            if (shoppingcart == null)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().WarnFormat("[券扫码下单] {0}预订购物车为空", stage);
            }
        }

        internal void EnsureScanResultItems()
        {
            EnsureAppointmentItemUids();
        }

        public override bool AddByThirdCoupon(WindowData<ThirdCouponInfo> thirdCouponInfo, ShoppingcartCheckoutMode checkoutMode, out decimal newQty, out string msg)
        {
            // Snapshot of the items before the base add, so RestoreThirdCouponPromotionComboInfo
            // can pick out the items the add introduced by comparing against this list with
            // Contains.
            var oldItems = shoppingcart?.Items == null ? new List<V_TicketItem>() : shoppingcart.Items.ToList();
            var success = base.AddByThirdCoupon(thirdCouponInfo, checkoutMode, out newQty, out msg);
            if (success)
            {
                RestoreThirdCouponPromotionComboInfo(oldItems, thirdCouponInfo?.Data);
            }
            return success;
        }

        private void RestoreThirdCouponPromotionComboInfo(List<V_TicketItem> oldItems, ThirdCouponInfo thirdCouponInfo)
        {
            if (shoppingcart == null || shoppingcart.Items == null || thirdCouponInfo == null || thirdCouponInfo.PromotionComboGroup == null)
            {
                return;
            }

            var comboGroup = thirdCouponInfo.PromotionComboGroup;
            // Prefers combo-group items that are not in the snapshot, i.e. the ones this coupon
            // just added.
            var comboItems = shoppingcart.Items.Where(o => o != null && (oldItems == null || !oldItems.Contains(o)) && o.GroupUId == comboGroup.uid).ToList();
            if (comboItems.Count == 0)
            {
                // Fallback when nothing new is found: any item of the group that has no package
                // yet, or whose package carries no coupon info, so items already tied to another
                // coupon are left alone.
                comboItems = shoppingcart.Items.Where(o => o != null && o.GroupUId == comboGroup.uid && (o.Package == null || o.Package.ThirdCouponInfo == null)).ToList();
            }
            if (comboItems.Count == 0)
            {
                return;
            }

            // Takes the first positive batch uid, reading the package's value when a package
            // exists and the item's otherwise; for example, items whose package batch is 0
            // followed by an item with batch 42 give 42. When none is positive, a new uid is
            // generated.
            var groupBatchUid = comboItems.Select(o => o.Package != null ? o.Package.GroupBatchUId : o.GroupBatchUId).FirstOrDefault(o => o > 0);
            if (groupBatchUid <= 0)
            {
                groupBatchUid = PeltaLin.Infrastructure.Data.UIdGenerator.CreateNew();
            }

            var package = new TicketItemPackage
            {
                PromotionRuleUid = comboGroup.promotionRuleUId,
                PromotionComboGroupUId = comboGroup.uid,
                GroupBatchUId = groupBatchUid,
                Uid = groupBatchUid.ToString(),
                Name = comboGroup.comboName,
                Qty = thirdCouponInfo.UseQuantity ?? thirdCouponInfo.MaxConsume,
                ExpectQty = thirdCouponInfo.UseQuantity ?? thirdCouponInfo.MaxConsume,
                SellPrice = comboGroup.comboPrice,
                Price = comboGroup.comboPrice,
                OriSellPrice = comboGroup.comboPrice,
                ThirdPartySkuCode = comboGroup.thirdPartySkuCode,
                ThirdCouponInfo = thirdCouponInfo,
            };

            // Every matched item receives the same package instance. An appointment uid is only
            // generated when the item has none, so existing uids are kept.
            foreach (var item in comboItems)
            {
                item.SetPackageInfo(package);
                if (item.AppointmentItemUid <= 0)
                {
                    item.AppointmentItemUid = PeltaLin.Infrastructure.Data.UIdGenerator.CreateNew();
                }
            }
        }

        private void EnsureAppointmentItemUids()
        {
            if (shoppingcart == null || shoppingcart.Items == null)
            {
                return;
            }

            // Gives every non-null item whose AppointmentItemUid is zero or negative a fresh uid,
            // so each cart line can be told apart when appointment items are built from the scan
            // result.
            foreach (var item in shoppingcart.Items.Where(o => o != null && o.AppointmentItemUid <= 0))
            {
                item.AppointmentItemUid = PeltaLin.Infrastructure.Data.UIdGenerator.CreateNew();
            }
        }

        public override bool AddProductWithTicketItemEditor(AddProductModel addProductModel, ShoppingcartCheckoutMode checkoutMode, out V_TicketItem shoppingcartItem, out string msg)
        {
            // Each call starts from a new V_Ticket with the current customer, or a new Customer
            // when none is set, so items from an earlier call are not carried into this editor
            // session.
            Init(new V_Ticket(), GlobalProperty.CURRENTCUSTOMER ?? new Customer());
            shoppingcartItem = null;
            var product = addProductModel.Product;
            var productUid = product.uId;

            // Either check failing returns false and leaves its message in msg for the caller.
            if (!ProductEnableSale(product, out msg)) return false;
            if (!productServices.CheckProductIsStopSelling(new List<Product>() { product }, out msg)) return false;

            // Time-priced products go through CurrentPrice, and a false result aborts the add; all
            // other products take their preset price.
            if (IsCurrentTimePriceProduct(productUid))
            {
                if (!CurrentPrice(addProductModel.Owner, product, addProductModel.BarcodeInfo))
                {
                    return false;
                }
            }
            else
            {
                UseProductPresetPrice(product);
            }

            var result = false;
            V_TicketItem item1 = null;

            // The editor dialog runs through PeltalinApplication.Invoke; result and item1 are set
            // inside it and read once it returns.
            PeltalinApplication.Invoke(() =>
            {
                using (var entry = TraceLogger.Current.BuildLog(shoppingcart.Uid, TraceEvent.OpenProductDetail, "打开商品详细"))
                {
                    entry.BizFields.Add("productUid", product.uId);
                    var itemCostRecorder = entry.StartCostRecorder();

                    var thirdCouponInfo = addProductModel.ThirdCouponInfo;
                    var quantity = addProductModel.Quantity;

                    var item = this.BuildShoppingcartItem(product, quantity, null, addProductModel.ThirdCouponInfo);
                    // The temporary item is set as selected before the dialog opens and is cleared
                    // again on cancel, so a cancelled edit leaves no selection behind.
                    SetSelectedTempItem(item);

                    var aTicketItem = new TicketItemForRetailViewModel(shoppingcart, item, addProductModel.IsNeedLoadData)
                    {
                        IsFirstEdit = true,
                        TicketItemFocus = PeltaLin.Domain.Objects.Orders.TicketItemFocusEnum.Qty,
                        IgnoreProductStockCheckForAppointment = true
                    };

                    var window = TicketItemEditorWindow.ShowDialog(aTicketItem);

                    TraceLogger.Current.Log(shoppingcart.Uid, TraceEvent.CloseProductDetail, "关闭商品详情");
                    // ShowDialog yields a bool?, and only true counts as confirmation; false and
                    // null both take the cancel branch.
                    if (window == true)
                    {
                        // Coupons from the add model are appended before Checkout, so checkout
                        // sees them.
                        AppendCoupon(addProductModel.PeltaLinCoupons);
                        //添加整单券
                        Checkout(checkoutMode);
                        item1 = aTicketItem.TicketItem;
                        result = true;
                    }
                    else
                    {
                        SetSelectedTempItem(null);
                        result = false;
                    }
                }
            });
            shoppingcartItem = item1;
            return result;
        }

        private class CouponScanInputScope : IDisposable
        {
            private readonly IFastCouponScan previousPeltaLinCouponInput;
            private readonly IFastCouponScan previousThirdCouponInput;

            public CouponScanInputScope(IFastCouponScan previousPeltaLinCouponInput, IFastCouponScan previousThirdCouponInput)
            {
                this.previousPeltaLinCouponInput = previousPeltaLinCouponInput;
                this.previousThirdCouponInput = previousThirdCouponInput;
            }

            public void Dispose()
            {
                Restore("pospalcoupon", previousPeltaLinCouponInput);
                Restore("thirdCoupon", previousThirdCouponInput);
            }

            /// <summary>
            /// When no registration existed beforehand, the key is unmapped rather than left
            /// pointing at the instance InitCouponInput registered; otherwise the saved instance is
            /// mapped back through a delegate.
            /// </summary>
            private static void Restore(string key, IFastCouponScan couponScanInput)
            {
                if (couponScanInput == null)
                {
                    InstanceFactory.Current.RemoveMap<IFastCouponScan>(key);
                    return;
                }

                InstanceFactory.Current.MapDelegateIfExitReplace(() => couponScanInput, key);
            }
        }
    }
}
