using PeltaLin.Infrastructure.Attributes;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// The kind of a line of a table's order, shown as a badge beside the line (its description): a gift, a
    /// discounted line, a weighed dish or a combo's line. A plain line has no badge text.
    /// </summary>
    public enum ChineseFoodOrderItemType
    {
        Normal = 0,

        [EnumDescription("赠")]
        Gift = 1,

        [EnumDescription("折")]
        Discount = 2,

        [EnumDescription("称")]
        Weight = 3,

        [EnumDescription("套")]
        Package = 4
    }
}
