/*
 * Groups hold child setting items, while inline items hold a row of inline items.
 */
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public interface ISettingGroup:ISettingItem
    {
        List<ISettingItem> SettingItems { get; }
    }

    public interface ISettingInline: ISettingItem
    {
        List<ISettingInlineItem> SettingItems { get; set; }
    }
}
