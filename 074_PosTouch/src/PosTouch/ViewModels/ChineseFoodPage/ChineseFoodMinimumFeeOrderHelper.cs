/*
 * Decides whether an order, ordering or checkout step may go ahead when the amount is below the
 * table's minimum fee, and finds that minimum. TryValidate passes at once outside the catering or
 * pork-stall industries or when the minimum is missing, not positive or already met. Otherwise it
 * reads the bypass setting, checks brand-admin authorization when bypass is on, and asks
 * ChineseFoodMinimumFeeOrderPolicy whether to block. If blocked, a message box either asks for
 * authorization or lets the user continue. GetMinimumFee takes the caller's value first, then the
 * stored table.
 */
using System.Windows.Media.Animation;
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.PluginManage;
using PosTouch.ViewModels;
using PosTouch.ViewModels.Auth;
using PosTouch.ViewModels.ChineseFoodPage;
using PeltaLin.CheckoutManage;
using PeltaLin.HostExtension;
using System.Windows;
using System.Windows.Controls;
using PosTouch.ViewModels.Common;
using PeltaLin.ProductModule;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// 中餐低消限制工具类，集中维护餐台低消判断逻辑。
    /// </summary>
    internal static class ChineseFoodMinimumFeeOrderHelper
    {
        /// <summary>
        /// 校验当前金额是否满足餐台低消；收银开单 / 点餐 / 结账等操作都可以复用该方法。
        /// </summary>
        public static bool TryValidate(decimal? minimumFee, decimal currentAmount, string operation, string continueText, bool isCashier = false)
        {
            // E.g. minimum 200 with amount 150 falls through to the checks below; amount 200
            // returns true here.
            if (!IsSupportedIndustry() || minimumFee == null || minimumFee.Value <= decimal.Zero || currentAmount >= minimumFee.Value)
            {
                return true;
            }

            var settingRepo = ObjectsContainer.GetObject<IUserConfigRepository>();
            var bypassEnabled = settingRepo.EqualsValue(UserConfigKeys.ChineseFoodOrderWithoutMinimumFeeLimit, "1");
            //品牌管理员授权账户
            var brandAuthKey = new CashierAuthVerify(CashierAuthKey.BrandAdminDiscount, false, 1);
            // Authorization is only checked when the bypass setting equals "1"; otherwise
            // hasBrandAdminAuth is false.
            var hasBrandAdminAuth = bypassEnabled && Authenticator.CashierAuthentication(false, brandAuthKey);
            if (!ChineseFoodMinimumFeeOrderPolicy.ShouldBlockOrder(minimumFee, currentAmount, bypassEnabled, hasBrandAdminAuth))
            {
                return true;
            }

            var amountLabel = isCashier ? "当前结账金额" : "当前点单总金额";
            var tip = $"此桌台低消为{AppConvert.ToMoney(minimumFee.Value)}元，{amountLabel}为{AppConvert.ToMoney(currentAmount)}元，无法完成{operation}。";
            // With bypass on, pressing the authorize button leads to a second authorization call
            // whose result is returned, and closing returns false; with bypass off, pressing
            // continueText returns true, so the step proceeds below the minimum.
            if (bypassEnabled)
            {
                if (AppMessageBox.Show(tip, operation, "授权下单", "关闭提示") != System.Windows.Forms.DialogResult.OK)
                {
                    return false;
                }
                return Authenticator.CashierAuthentication(true, brandAuthKey);
            }
            return AppMessageBox.Show(tip, operation, continueText, "取消") == System.Windows.Forms.DialogResult.OK;
        }

        private static bool IsSupportedIndustry()
        {
            return PosClientContext.IndustryVersion == IndustryVersion.Catering ||
                   (PosClientContext.IndustryVersion == IndustryVersion.CyBang && PosClientContext.SecondIndustryVersion == SecondIndustryVersion.PorkStall);
        }

        /// <summary>
        /// 获取当前餐台的低消金额；优先使用调用方传入的实时值，兜底再从本地餐台信息读取。
        /// </summary>
        public static decimal? GetMinimumFee(TableStatus tableStatus, decimal? fallback = null)
        {
            // A caller value wins even when it is 0, which then reaches TryValidate and passes as
            // not positive.
            if (fallback != null)
            {
                return fallback;
            }
            // Null is returned for a missing status, a TableUid of 0 or less, or a table the
            // repository does not find.
            if (tableStatus == null || tableStatus.TableUid <= 0L)
            {
                return null;
            }
            var repo = ObjectsContainer.GetObject<IRestaurantTableRepository>();
            var table = repo.GetRestaurantTableByUId(tableStatus.TableUid);
            return table?.seatingMinFeeLimit;
        }
    }
}
