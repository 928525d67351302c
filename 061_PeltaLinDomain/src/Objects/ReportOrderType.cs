/*
 * Serializable report order kinds whose values are grouped by tens (11–13, 21, 31 and so on). Each
 * member is paired with an EnumDescription keyed "OrderNumber" that holds a separate number text.
 * That text usually differs from the enum value: StoreTicket is 11 but carries "1".
 */
using System;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Attributes;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public enum ReportOrderType
    {
        [EnumDescription("1", "OrderNumber")]
        StoreTicket = 11,

        [EnumDescription("2", "OrderNumber")]
        NetwrokTicket = 12,

        [EnumDescription("3", "OrderNumber")]
        AppointmentTicket = 13,

        [EnumDescription("10", "OrderNumber")]
        Recharge = 21,

        [EnumDescription("20", "OrderNumber")]
        GiftPackageSaleOrder = 31,

        [EnumDescription("30", "OrderNumber")]
        HangOrder = 41,

        /// <summary>
        /// Appointment's text "3.1" is not an integer, so it can only be read as text or as a
        /// decimal.
        /// </summary>
        [EnumDescription("3.1", "OrderNumber")]
        Appointment = 51,

        [EnumDescription("40", "OrderNumber")]
        PassProductSale = 61,

        [EnumDescription("50", "OrderNumber")]
        PrepaidCardSale = 62,

        [EnumDescription("11", "OrderNumber")]
        IncomeExpenses = 65,

        [EnumDescription("12", "OrderNumber")]
        RevolvingAmount = 66,

        [EnumDescription("60", "OrderNumber")]
        CustomerPayUpgradeCategory = 71,

        [EnumDescription("70", "OrderNumber")]
        PrivilegeCardSale = 81,

        /// <summary>
        /// From ChargeOrderRepay on, the text equals the value, at 82 and 83.
        /// </summary>
        [EnumDescription("82", "OrderNumber")]
        ChargeOrderRepay = 82,

        [EnumDescription("83", "OrderNumber")]
        CouponSale = 83,
    }
}
