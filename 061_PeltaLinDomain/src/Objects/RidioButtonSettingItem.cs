/*
 * An option list with its selected entry, for a radio button setting.
 */
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public class RidioButtonSettingItem
    {
        public IEnumerable<ItemSourceItem> ItemSource { get; set; }
        public ItemSourceItem ItemSelected { get; set; }
    }
}
