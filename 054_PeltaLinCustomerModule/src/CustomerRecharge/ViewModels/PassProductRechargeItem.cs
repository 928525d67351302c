/*
 * Presents one pass product as a recharge option the customer can buy. The constructor copies its
 * price and description, and read-only properties format its validity period and the products it
 * covers, taken from combo data, line items or a single product lookup. Choosing it, either
 * directly or from the detail page, runs DoPay. DoPay checks that a customer is selected, opens
 * the pass product payment page, and may close the recharge window afterwards depending on a
 * system setting. A counter guards DoPay so that a second call made while one is running does
 * nothing.
 */
using PeltaLin.Domain;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PosTouch;
using PosTouch.DAL;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace PeltaLin.CustomerModule.CustomerRecharge.ViewModels
{
    #region 
    /// <summary>
    /// 购买储值卡
    /// </summary>
    public class PassProductRechargeItem : BaseRechargeItemViewModel
    {
        PassProduct CurrentPassProduct;
        /// <summary>
        /// Type is fixed to NewPassProductPay, and Amount and Name are copied from the pass product
        /// once, here.
        /// </summary>
        public PassProductRechargeItem(PassProduct passProduct)
        {
            this.CurrentPassProduct = passProduct;
            this.Amount = passProduct.Price;
            this.Name = passProduct.Description;
            this.Type = RechargeType.NewPassProductPay;

        }

        /// <summary>
        /// 限制时间段信息
        /// </summary>
        public string limitDateTimeInfo
        {
            get
            {
                string limitTime = "";
                // timeLimitType 0 means no expiry. Type 1 counts Durationindays forward from
                // today, so 30 gives the date 30 days ahead. Type 2 prints the fixed begin and end
                // dates. Any other value, or type 1 with no duration, yields an empty string.
                switch (this.CurrentPassProduct.timeLimitType)
                {
                    case 0:
                        limitTime = LocalizeExtensions.Localize("永久", "PeltaLin.CustomerModule");
                        break;
                    case 1:
                        if (this.CurrentPassProduct.Durationindays != null)
                            limitTime = LocalizeExtensions.Localize("开卡至", "PeltaLin.CustomerModule") + DateTime.Now.AddDays((double)this.CurrentPassProduct.Durationindays).ToString("yyyy/MM/dd");
                        break;
                    case 2:
                        limitTime = this.CurrentPassProduct.limitBeginDateTime.Value.ToString("yyyy/MM/dd") + LocalizeExtensions.Localize("至", "PeltaLin.CustomerModule") + this.CurrentPassProduct.limitEndDateTime.Value.ToString("yyyy/MM/dd");
                        break;
                }
                return limitTime;
            }
        }
        /// <summary>
        /// 可做商品
        /// </summary>
        public string ProductNames
        {
            get
            {
                string names = "";
                // Type 1 looks for the combo whose supplierUId equals PromotionRuleUid. The loop
                // does not stop at a match, so the last matching combo decides the text.
                if (CurrentPassProduct.PassProductType != null && CurrentPassProduct.PassProductType == 1)
                {
                    if (GlobalProperty.CURRENTCOMBOGROPRODUCTLIST != null && GlobalProperty.CURRENTCOMBOGROPRODUCTLIST.Count > 0)
                    {
                        foreach (var combop in GlobalProperty.CURRENTCOMBOGROPRODUCTLIST)
                        {
                            if (combop.supplierUId == CurrentPassProduct.PromotionRuleUid)
                            {
                                // For Err and Leisure the combo name is shown with either an
                                // unlimited mark (when TimeLimitable is 0) or a count, so Times 5
                                // gives the name followed by ×5. Other versions list every product
                                // name in the combo instead.
                                if (PosClientContext.IndustryVersion == IndustryVersion.Err || PosClientContext.IndustryVersion == IndustryVersion.Leisure)
                                {
                                    names = combop.name + (CurrentPassProduct.TimeLimitable == 0 ? LocalizeExtensions.Localize("(不限次数)", "PeltaLin.CustomerModule") : ("×" + CurrentPassProduct.Times));
                                }
                                else
                                {
                                    Dictionary<long, string> combioTimeDic = null;
                                    names = string.Join("、", ProductService.GetProductListByCombos(combop.uId, out combioTimeDic).Select(o => o.name).ToArray());
                                }
                            }
                        }
                    }
                }
                else if(CurrentPassProduct.passProductItems != null && CurrentPassProduct.passProductItems.Any())
                {
                    // Line items are joined as name×times, so item A with 2 and item B with 3 give
                    // A×2、B×3.
                    names = string.Join("、", CurrentPassProduct.passProductItems.Select(o => o.ProductName + "×" + o.Times).ToArray());
                }
                else
                {
                    // Falls back to the single product uid. If the product is not found, only the
                    // times suffix remains.
                    IProductRepository productRpository = ObjectsContainer.GetObject<IProductRepository>();
                    var product = productRpository.GetProductByUId(CurrentPassProduct.Productuid);
                    names = product?.name + (CurrentPassProduct.TimeLimitable == 0 ? LocalizeExtensions.Localize("(不限次数)", "PeltaLin.CustomerModule") : ("×" + CurrentPassProduct.Times));
                }
                return names;
            }
        }


        /// <summary>
        /// 是否显示详情
        /// </summary>
        public override bool IsShowGiftInfoDetail
        {
            get
            {
                // Details are offered for pass products with a non-zero type (null counts as 0) or
                // with line items.
                if ((CurrentPassProduct.PassProductType ?? 0) != 0 || (CurrentPassProduct.passProductItems != null && CurrentPassProduct.passProductItems.Any()))
                    return true;
                return false;
            }
        }

        /// <summary>
        /// 显示详情
        /// </summary>
        public override void ShowGiftInfoDetail()
        {
            RechargeDetailViewModel viewModel = new RechargeDetailViewModel(new PassProductDetailViewModel(CurrentPassProduct));
            // Payment can also start from the detail page, and a true result from it leads to
            // DoPay here.
            var result = RechargeViewController.Current.OpenRechargeDetailPage(viewModel);
            //if 在 choose 界面做了支付
            if (result == true)
            {
                this.DoPay();
            }
        }

        int asyncState = 0;
        /// <summary>
        /// 充值
        /// </summary>
        public override void DoPay()
        {
            try
            {
                // Only the call that raises the counter from 0 to 1 goes ahead. A nested or
                // concurrent call, such as a second tap while the pay page is open, gets 2 and
                // returns. The finally block decrements for every call, including rejected ones
                // and the missing-customer return, so the counter is back at 0 once the first call
                // ends.
                if (Interlocked.Increment(ref asyncState) != 1)
                {
                    return;
                }
                // A missing controller, a missing customer or a uid of 0 all count as no customer
                // selected.
                if ((RechargeViewController.Current?.Customer?.UId ?? 0) == 0)
                {
                    RechargeViewController.Current.MessageShow(LocalizeExtensions.Localize("请先选择会员!", "PeltaLin.CustomerModule"), null, null, null);
                    return;
                }
                var paynViewModel = new PassProductRechargePayViewModel(CurrentPassProduct);
                paynViewModel.RefreshCustomerAction = this.RefreshCustomerAction;

                paynViewModel.IsShowHeader = true;
                var result = RechargeViewController.Current.OpenRechargePayPage(paynViewModel);
                var systemSettingRepository = PeltaLin.Core.InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
                // After the pay page returns, the window is closed only when
                // MemberRechargeCloseAfter is "1" and the page returned true.
                if (systemSettingRepository.EqualsValue(SystemSettingKey.MemberRechargeCloseAfter, "1"))
                {
                    if (result == true)
                    {
                        RechargeViewController.Current.NavigationWindowService?.CloseWindow();
                    }
                }
            }
            finally
            {
                Interlocked.Decrement(ref asyncState);
            }
        }


    }
#endregion
}
