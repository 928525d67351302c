/*
 * Tags each kind of kitchen ticket, and EnumDescription supplies the bracketed heading text
 * printed for it.
 */
using PeltaLin.Infrastructure.Attributes;

namespace PosTouch._Common.Printer.PrintDataReader.KitchenTicket
{
    enum KitchenFlag
    {
        /// <summary>
        /// The empty description gives a plain ticket no heading.
        /// </summary>
        [EnumDescription("")]
        Default = 0,
        [EnumDescription("【退单】")]
        Refund = 1,
        [EnumDescription("【催菜单】")]
        Check = 2,
        [EnumDescription("【改单】")]
        Edit = 3,
        [EnumDescription("【追加单】")]
        Add = 4,
        [EnumDescription("【等叫】")]
        Hang = 5,
        [EnumDescription("【叫起】")]
        Call = 6,
        [EnumDescription("【补打单】")]
        Reprint = 7,
        [EnumDescription("【换桌】")]
        Change = 8,
        [EnumDescription("【上菜】")]
        Serve = 9,
        /// <summary>
        /// Change2 carries the same description as Change, so both values print an identical
        /// heading.
        /// </summary>
        [EnumDescription("【换桌】")]
        Change2 = 10,
        [EnumDescription("【等叫/改单】")]
        Modify = 11,
        [EnumDescription("【退菜单】")]
        RefundForItem = 12,
        [EnumDescription("【即上】")]
        Immediately = 14,
        /// <summary>
        /// These members take implicit values continuing after Immediately's 14, from Additional at
        /// 15 through Urge at 25. None of them has an EnumDescription.
        /// </summary>
        Additional,
        Amend,
        DishesShip,
        EatInRightNow,
        PendCancle,
        PendReturn,
        RecallOrder,
        Replace,
        Return,
        Supplemental,
        Urge,
    }
}
