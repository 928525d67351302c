/*
 * Lets the cashier scan a coupon code and turns it into coupons on the current ticket, plus the
 * product or combo they apply to. ScanCouponCode opens a scan dialog through
 * EditDomainModuleEvent. It then runs OnScan inside WaitingWorkerThread.Lock and shows any
 * rejection message through IMessageController. OnScan validates the code for the current customer
 * and rejects coupons that cover a product range. It collects the coupons to add, resolves the
 * target product's view model, appends the coupons to V_Ticket.Current.Coupons, and selects the
 * product once per added coupon on the UI dispatcher.
 */
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.UIKit.Controls;
using PeltaLin.ProductModule;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// 优惠券扫码
    /// </summary>
    internal class CouponProductInput
    {
        /// <summary>
        /// Receives the product selections made at the end of a successful OnScan, so it must be
        /// assigned before a scan gets that far.
        /// </summary>
        public IProductInput ProductInput { get; set; }
        /// <summary>
        /// 条码扫描   
        /// </summary>
        public void ScanCouponCode()
        {
            var arg = new EditDomainModuleArgs()
            {
                ConfirmText = "确认",
                Title = "优惠券扫码",
                ValidType = PeltaLin.Domain.Events.EditDomainValidEnum.ScanCode,
                GetText = ""
            };
            EditDomainModuleEvent.Current.RaiseEvent(arg);
            // Only a confirmed dialog goes on to the lookup; a cancelled or closed dialog leaves
            // the ticket untouched.
            if (arg.DialogResult == true)
            {
                WaitingWorkerThread.Lock("正在查询优惠券".Localize(), "系统正在查询优惠券，请稍后！".Localize(), new Func<bool>(() =>
                {
                    string scanCode = arg.GetText;
                    string errMsg;
                    if (!OnScan(scanCode, out errMsg))
                    {
                        var msgAlert = InstanceFactory.Current.GetInstance<IMessageController>();
                        msgAlert.Alert(errMsg, null, null, null);
                    }
                    // The lambda returns true whatever happens, so a rejected coupon is reported
                    // only through the alert, not through the lock's result.
                    return true;
                }));
                
            }
        }

        /// <summary>
        /// Returns false with msg set on every rejection; the ticket is changed only when true is
        /// returned.
        /// </summary>
        public bool OnScan(string code, out string msg)
        {
            IPeltaLinCouponFastConsume svr = InstanceFactory.Current.GetInstance<IPeltaLinCouponFastConsume>();

            PeltaLinCouponPlaceOrderInfo couponInfo;
            if (!svr.OnValidate(code,Customer.Current, out couponInfo, out msg))
            {
                return false;
            }
            // A coupon whose scope spans several products cannot pick one product, so the cashier
            // adds the items by hand and redeems the coupon at payment.
            if (couponInfo.IsProductRange())
            {
                msg = "券活动商品存在多个，请自行添加商品，再到支付界面核销！";
                return false;
            }
            List<PromotionCoupon> addPromotionCoupons = new List<PromotionCoupon>();
            PromotionCoupon promotionCoupon = couponInfo.PromotionCoupon;
            if(couponInfo.OneCodeMultiCoupons==null || couponInfo.OneCodeMultiCoupons.Count() == 0)
            {
                // When the scanned code equals the coupon's custom code, the duplicate check is
                // skipped, so the same coupon can be added again.
                if (!IsCustomCode(promotionCoupon,code))
                {
                    string tmpt = "券已添加，请勿重复操作！";
                    if (V_Ticket.Current.Coupons.Any(o => o.Uid == promotionCoupon.Uid))
                    {
                        msg = tmpt;
                        return false;
                    }
                }
                addPromotionCoupons.Add(promotionCoupon);
            }
            else//一码多券
            {
                // Example: the main coupon A is already on the ticket, and the list holds A, B and
                // C with B already present; only C is added. If nothing new remains, the scan is
                // rejected.
                if (!IsCustomCode(promotionCoupon, code))
                {
                    if (!V_Ticket.Current.Coupons.Any(o => o.Uid == promotionCoupon.Uid))
                    {
                        addPromotionCoupons.Add(promotionCoupon);
                    }
                    foreach (var coupon in couponInfo.OneCodeMultiCoupons)
                    {
                        if (coupon.Code == promotionCoupon.Code)//扫码已经核销的主券跳过
                        {
                            continue;
                        }
                        //已经添加的优惠券 不重复添加
                        if (!V_Ticket.Current.Coupons.Any(o => o.Uid == coupon.Uid))
                        {
                            addPromotionCoupons.Add(coupon);
                        }
                    }
                    if(addPromotionCoupons.Count == 0)
                    {
                        msg = "券已添加，请勿重复操作！";
                        return false;
                    }
                }
                else
                {
                    // The custom-code path adds the main coupon and every other listed coupon
                    // without checking the ticket for duplicates.
                    addPromotionCoupons.Add(promotionCoupon);
                    addPromotionCoupons.AddRange(couponInfo.OneCodeMultiCoupons.Where(o => o.Code != promotionCoupon.Code));
                }

            }

            ProductNodeViewModel viewModel;
            //优惠券对接商品
            if (couponInfo.IsPromotionComboGroup)
            {
                IPromotionComboRepository cmptboSvr = InstanceFactory.Current.GetInstance<IPromotionComboRepository>();

                PromotionComboGroup product = cmptboSvr.GetPromotionComboGroup(couponInfo.PromotionComboGroupUid) ;
                if (product == null)
                {
                    msg = "未能查询到券关联的套餐！";
                    return false;
                }
                viewModel = new PromotionComboGroupViewModel(product, null);
            }
            else
            {
                // Only the first included product uid is used; FirstOrDefault yields 0 when the
                // list is empty.
                long plu = couponInfo.PromotionProductScope.IncludeProductUids.FirstOrDefault();
                IProductRepository prodcutSvr = InstanceFactory.Current.GetInstance<IProductRepository>();
                Product product = prodcutSvr.GetProductByUId(plu);
                viewModel = new ProductNodeViewModel(product, null);
            }
            

            // Coupons are appended only after the product or combo is resolved, so a missing combo
            // leaves the ticket unchanged.
            foreach (var coupon in addPromotionCoupons)
            {
                V_Ticket.Current.Coupons.Add(coupon);
            }
            //显示商品已经添加优惠券
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                // The product is selected once per added coupon, so three coupons add three of the
                // same item; Dispatcher.Invoke runs the selection on the UI thread.
                for (int i = 0; i < addPromotionCoupons.Count; i++)
                {
                    this.ProductInput.OnSelected(ProductSelectEntry.ProductEntry, viewModel);
                }
            }));
            return true;
        }

        /// <summary>
        /// Returns true only when the coupon is non-null, has enableCustomCode equal to 1 and a
        /// non-empty customCode, and inputCode matches that code exactly under case-sensitive
        /// string equality.
        /// </summary>
        public bool IsCustomCode(PromotionCoupon promotionCoupon,string inputCode)
        {
            /*查询券对应活动，自定义券码*/
            if (promotionCoupon != null && promotionCoupon.enableCustomCode == 1 && !string.IsNullOrEmpty(promotionCoupon.customCode))
            {
                if (promotionCoupon.customCode == inputCode)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            return false;
        }

    }
}
