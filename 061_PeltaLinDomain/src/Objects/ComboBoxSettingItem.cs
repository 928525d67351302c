/*
 * ItemSourceItem pairs a shown Display object with its stored Value. ComboBoxSettingItem adds an
 * option list and the current selection to a setting.
 */
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public class ItemSourceItem
    {
        public object Display { get; set; }
        public object Value { get; set; }
    }

    public class ComboBoxSettingItem:BaseSettingItem
    {
        public IEnumerable<ItemSourceItem> ItemSource { get; set; }
        public ItemSourceItem ItemSelected { get; set; }
    }
}
