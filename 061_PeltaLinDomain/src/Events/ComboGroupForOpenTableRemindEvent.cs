/*
 * Declares the reminder event for combo groups whose dishes the buyer must choose when a table
 * opens; its argument carries the combo group items.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using System.Collections.Generic;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 餐饮： 这种属于定价组，需要买方自主选择购买的菜品提醒
    /// </summary>
    public class ComboGroupForOpenTableRemindEvent : BaseEvent<ComboGroupForOpenTableRemindArgs>
    {
    }

    public class ComboGroupForOpenTableRemindArgs : BaseWindowOwner
    {
        public IEnumerable<PackageProductEditorResultItem> ComboGroupItems { set; get; }
    }
}
