/*
 * Fills a ticket and cashier settings group with switch and combo box items, choosing which items
 * appear from the current industry version, the secondary industry version and the Chinese food
 * flag on PosClientContext. Each item gets a localized label, a key string, and a handler that
 * links it to a SystemSettingKey. Everything is done once from the constructor; the class keeps no
 * state of its own. The only combo box offers a search scope of 0 or 1, and its default value
 * depends on the Chinese food flag.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Controls.Setting;
using System.Collections.Generic;

namespace PeltaLin.SystemModule.Settings.Config
{
    /// <summary>
    /// Exists only for its constructor's side effect on the passed group view model.
    /// </summary>
    public class TicketSettingGroupViewModel
    {
        public TicketSettingGroupViewModel(SystemSettingGroupViewModel groupViewModel)
        {
            LoadSettingItems(groupViewModel);
        }

        /// <summary>
        /// Items are added in the order written, so moving a block changes the order in which they
        /// are added to the group.
        /// </summary>
        private void LoadSettingItems(SystemSettingGroupViewModel groupViewModel)
        {
            // Shown in every industry except TCM and ChineseFood.
            if (PosClientContext.IndustryVersion != IndustryVersion.TCM && PosClientContext.IndustryVersion != IndustryVersion.ChineseFood)
            {
                groupViewModel.AddSettingItem(LocalizeExtensions.Localize("收银界面是否显示牌号输入框", "PeltaLin.SystemModule"), "收银界面是否显示牌号输入框")
                    .Switch(() => false)
                    .DefaultResultBoolToIntHandler(Domain.Objects.SystemSettingKey.TagSwitch);
            }

            // The three order type defaults (dine-in, takeaway, delivery) are added together, for
            // Catering, Chinese food or 多开.
            if (PosClientContext.IndustryVersion == IndustryVersion.Catering || PosClientContext.IsChineseFood || PosClientContext.IndustryVersion == IndustryVersion.多开)
            {
                groupViewModel.AddSettingItem(LocalizeExtensions.Localize("堂食", "PeltaLin.SystemModule"), "堂食")
                    .Switch(() => false)
                    .DefaultResultBoolToIntHandler(Domain.Objects.SystemSettingKey.DiningInCheckBoxDefaultValue);

                groupViewModel.AddSettingItem(LocalizeExtensions.Localize("打包", "PeltaLin.SystemModule"), "打包")
                    .Switch(() => false)
                    .DefaultResultBoolToIntHandler(Domain.Objects.SystemSettingKey.TakeAwayCheckBoxDefaultValue);

                groupViewModel.AddSettingItem(LocalizeExtensions.Localize("外卖", "PeltaLin.SystemModule"), "外卖")
                    .Switch(() => false)
                    .DefaultResultBoolToIntHandler(Domain.Objects.SystemSettingKey.DeliveryCheckBoxDefaultValue);
            }

            // This uses IsEnOrderPending, the same key as the pending-order item further down;
            // that one excludes 多开, so at most one of the two is ever added.
            if (PosClientContext.IndustryVersion == IndustryVersion.多开)
            {
                groupViewModel.AddSettingItem(LocalizeExtensions.Localize("开启挂起功能", "PeltaLin.SystemModule"), "开启挂起功能")
                    .Switch()
                    .DefaultResultBoolToIntHandler(Domain.Objects.SystemSettingKey.IsEnOrderPending, false, "0");
            }
            // For TCM this switch is linked to NotRecipeCallScanVerifyRequired.
            if (PosClientContext.IndustryVersion == IndustryVersion.TCM)
            {
                groupViewModel.AddSettingItem(LocalizeExtensions.Localize("扫码收银是否必填溯源码", "PeltaLin.SystemModule"), "扫码收银是否必填溯源码")
                    .Switch()
                    .DefaultResultBoolToIntHandler(Domain.Objects.SystemSettingKey.NotRecipeCallScanVerifyRequired, false, "0");
            }

            // Added for every industry, with no condition.
            groupViewModel.AddSettingItem(LocalizeExtensions.Localize("单据备注必填", "PeltaLin.SystemModule"), "单据备注必填")
                .Switch(() => false)
                .DefaultResultBoolToIntHandler(Domain.Objects.SystemSettingKey.BillRemarkRequired);

            if (!PosClientContext.IsChineseFood)
            {
                groupViewModel.AddSettingItem(LocalizeExtensions.Localize("收银界面开启本单不积分勾选项", "PeltaLin.SystemModule"), "收银界面开启本单不积分勾选项")
                    .Switch(() => false)
                    .DefaultResultBoolToIntHandler(Domain.Objects.SystemSettingKey.OpenCheckBoxNoMemberIntegral);
            }

            // Skipped for SNACK_CATERING, ChineseFood, Chinese food and the Leisure plus Spa
            // pairing; every other industry gets it.
            if (PosClientContext.IndustryVersion != IndustryVersion.SNACK_CATERING && PosClientContext.IndustryVersion != IndustryVersion.ChineseFood && !(PosClientContext.IndustryVersion == IndustryVersion.Leisure && PosClientContext.SecondIndustryVersion == SecondIndustryVersion.Spa) && !PosClientContext.IsChineseFood)
            {
                // Only the label changes for Pet; the key string and SystemSettingKey stay the
                // same, so the stored value is shared.
                groupViewModel.AddSettingItem(PosClientContext.IndustryVersion == IndustryVersion.Pet ? LocalizeExtensions.Localize("收银填写宠物数量", "PeltaLin.SystemModule") : LocalizeExtensions.Localize("收银填写服务人数", "PeltaLin.SystemModule"), "收银填写服务人数")
                    .Switch(() => false)
                    .DefaultResultBoolToIntHandler(Domain.Objects.SystemSettingKey.WriteTheNumberOfPeople);
            }
            // Unlike the block above, Leisure plus Spa is not excluded here, so Spa gets this item
            // without the people count one.
            if (PosClientContext.IndustryVersion != IndustryVersion.SNACK_CATERING && PosClientContext.IndustryVersion != IndustryVersion.ChineseFood && !PosClientContext.IsChineseFood)
            {
                groupViewModel.AddSettingItem(PosClientContext.IndustryVersion == IndustryVersion.Pet ? LocalizeExtensions.Localize("挂单填写宠物数量或备注", "PeltaLin.SystemModule") : LocalizeExtensions.Localize("挂单填写服务人数或备注", "PeltaLin.SystemModule"), "挂单填写服务人数或备注")
                    .Switch()
                    .DefaultResultBoolToIntHandler(Domain.Objects.SystemSettingKey.SuspendedWriteNumberNoteSwitch, true, "0");

                // Nested inside the block above, so it also needs the outer conditions; for
                // example Catering without BubbleTea gets it, while TCM does not.
                if (PosClientContext.IndustryVersion != IndustryVersion.TCM && PosClientContext.IndustryVersion != IndustryVersion.Leisure && PosClientContext.IndustryVersion != IndustryVersion.多开 && PosClientContext.SecondIndustryVersion != SecondIndustryVersion.BubbleTea)
                {
                    groupViewModel.AddSettingItem(LocalizeExtensions.Localize("挂单开启等叫备菜", "PeltaLin.SystemModule"), "挂单开启等叫备菜")
                        .Switch(() => false)
                        .DefaultResultBoolToIntHandler(Domain.Objects.SystemSettingKey.IsEnOrderPending);
                }
            }

            // Chinese food only; passes "1" where the other items with a third argument pass "0".
            if (PosClientContext.IsChineseFood)
            {
                groupViewModel.AddSettingItem(LocalizeExtensions.Localize("快速点餐收银后是否返回桌台管理", "PeltaLin.SystemModule"), "快速点餐收银后是否返回桌台管理")
                    .Switch(() => false)
                    .DefaultResultBoolToIntHandler(Domain.Objects.SystemSettingKey.QuickOrderSettlementCheckboxDefaultValue, false, "1");
            }

            // The stored value is the selected ComboBoxItem Value, so 0 or 1 from
            // GetSaleTicketDefaultSearchScopes; the default comes from
            // GetDefaultSaleTicketSearchScope.
            groupViewModel
                .AddSettingItem(LocalizeExtensions.Localize("销售单据默认搜索范围", "PeltaLin.SystemModule"), "销售单据默认搜索范围")
                .ComboBox(GetSaleTicketDefaultSearchScopes)
                .DefaultResultIntHandler(Domain.Objects.SystemSettingKey.SaleTicketSearchScopeDefaultItemKeySysteSettingKey, GetDefaultSaleTicketSearchScope());

            // Skipped for ChineseFood, 多开 and BubbleTea; note that IsChineseFood is not checked
            // here.
            if (PosClientContext.IndustryVersion != IndustryVersion.ChineseFood && PosClientContext.IndustryVersion != IndustryVersion.多开 && PosClientContext.SecondIndustryVersion != SecondIndustryVersion.BubbleTea)
            {
                groupViewModel.AddSettingItem(LocalizeExtensions.Localize("换桌是否打印菜品明细", "PeltaLin.SystemModule"), "换桌是否打印菜品明细")
                    .Switch(() => false)
                    .DefaultResultBoolToIntHandler(Domain.Objects.SystemSettingKey.ChangeTableDetailPrinting);
            }
            if (PosClientContext.IndustryVersion == IndustryVersion.Catering)
            {
                groupViewModel.AddSettingItem(LocalizeExtensions.Localize("使用分装功能", "PeltaLin.SystemModule"), "使用分装功能")
                    .Switch()
                    .DefaultResultBoolToIntHandler(Domain.Objects.SystemSettingKey.RepackSaleMenuKeyCodes, false, "0");
            }
            // Catering or Chinese food; this item's handler is given only the key.
            if (PosClientContext.IndustryVersion == IndustryVersion.Catering || PosClientContext.IsChineseFood)
            {
                groupViewModel.AddSettingItem(LocalizeExtensions.Localize("禁止同步其他设备单据", "PeltaLin.SystemModule"), "禁止同步其他设备单据")
                    .Switch()
                    .DefaultResultBoolToIntHandler(SystemSettingKey.DenySyncOtherDeviceBill);
            }
        }

        /// <summary>
        /// Two fixed options with values 0 and 1; the values are what is stored, so they must stay
        /// matched with GetDefaultSaleTicketSearchScope.
        /// </summary>
        private IEnumerable<SettingComboBoxItemViewModel<int>.ComboBoxItem> GetSaleTicketDefaultSearchScopes()
        {
            return new List<SettingComboBoxItemViewModel<int>.ComboBoxItem>()
            {
                new SettingComboBoxItemViewModel<int>.ComboBoxItem() { DisplayText = LocalizeExtensions.Localize("本店", "PeltaLin.SystemModule"), Value = 0 },
                new SettingComboBoxItemViewModel<int>.ComboBoxItem() { DisplayText = LocalizeExtensions.Localize("全店", "PeltaLin.SystemModule"), Value = 1 }
            };
        }

        /// <summary>
        /// Chinese food defaults to 1 (the second option), every other setup to 0 (the first
        /// option).
        /// </summary>
        private int GetDefaultSaleTicketSearchScope()
        {
            return PosClientContext.IsChineseFood ? 1 : 0;
        }
    }
}
