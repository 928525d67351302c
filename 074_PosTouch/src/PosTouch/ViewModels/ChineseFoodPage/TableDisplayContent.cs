/*
 * Holds preformatted text for the fields of a table's popup plus two flags. GetTableText joins
 * them into one display string, guided by a system setting that lists which regions to show.
 */
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;


namespace PosTouch.ViewModels.ChineseFoodPage
{
    public class TableDisplayContent
    {
        /// <summary>
        /// 开桌时间
        /// </summary>
        public string ServiceTime { get; set; }

        /// <summary>
        /// 菜品数量
        /// </summary>
        public string DishesCountInfo { get; set; }

        /// <summary>
        /// 上菜数量
        /// </summary>
        public string ServeOfFoodCountInfo { get; set; }

        /// <summary>
        /// 押金
        /// </summary>
        public string DepositInfo { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string RemarkInfo { get; set; }

        /// <summary>
        /// 收银员
        /// </summary>
        public string CashierInfo { get; set; }

        /// <summary>
        /// 服务员
        /// </summary>
        public string GuiderInfo { get; set; }

        /// <summary>
        /// 会员等级
        /// </summary>
        public string CustomerCategoryInfo { get; set; }

        /// <summary>
        /// 是否打印预估单
        /// </summary>
        public bool IsPrintPreOrderTicket { get; set; }

        /// <summary>
        /// 锁台
        /// </summary>
        public bool IsLock { get; set; }

        /// <summary>
        /// 获取显示文本，根据设置显示对应文本  系统配置590 
        /// </summary>
        public string GetTableText()
        {
            string displayTableText = "";
            // Reads the region list from the setting and uses "1,2" when the setting is unset.
            // TableDisplayContentFormatter decides what each entry in the list means.
            string ta = ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(SystemSettingKey.ChoeineseFoodKaiTaiPop_DisplayRegion, "1,2");
            // An empty setting turns the text off: the method returns an empty string and the
            // formatter is never called.
            if (string.IsNullOrEmpty(ta))
            {
                return displayTableText;
            }

            // Passes this whole object to the formatter, so every property set by the caller is
            // available to the chosen regions.
            displayTableText = TableDisplayContentFormatter.GetTableText(this, ta);
            return displayTableText;
        }
    }
}
