namespace PeltaLin.Domain.Objects
{
    public partial class ProductRequestTemplate
    {
        /// <summary>
        /// The values of RemindCycleType (column remindCycleType, a short) that 061
        /// ProductRequestTemplateServices switches on: a reminder on one date, every day, on days of
        /// the week, or on days of the month (RemindCycleValue holds the date or the day numbers).
        /// No part holds the numbers; they follow the order the service lists them in.
        /// </summary>
        public static class RemindCycleEnum
        {
            /// <summary>指定日期</summary>
            public const short Date = 1;
            /// <summary>每天（总是）</summary>
            public const short AllTime = 2;
            /// <summary>每周（星期几）</summary>
            public const short WeekDay = 3;
            /// <summary>每月（几号）</summary>
            public const short MonthDay = 4;
        }
    }
}
