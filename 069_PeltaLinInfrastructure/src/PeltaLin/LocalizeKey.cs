/*
 * Lists localization keys as enum members with explicit integer values from 0 to 11, grouped by
 * name prefix.
 */
namespace PeltaLin
{
    public enum LocalizeKey
    {
        /// <summary>
        /// Explicit values keep each member's number fixed even if members are reordered.
        /// </summary>
        Key_DishesStatus_UrgentProduction = 0,
        Key_TableInStatus_Normal = 1,
        Key_TableInStatus_BookedUp = 2,
        Key_TableInStatus_Ordered = 3,
        Key_TableInStatus_PartialPaid = 4,
        Key_TableInStatus_Paid = 5,
        Key_TableInStatus_ToBeCleared = 6,
        Key_Common_TimeSpan_Seconds = 7,
        Key_Common_TimeSpan_Minutes = 8,
        Key_Common_TimeSpan_Hours = 9,
        Key_Common_TimeSpan_Days = 10,
        Key_Order_PeopleCount = 11,
    }
}
