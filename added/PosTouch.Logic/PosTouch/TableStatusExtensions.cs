using PeltaLin.Domain.Objects;

namespace PosTouch
{
    internal static class TableStatusExtensions
    {
        /// <summary>
        /// The remark reminder of an occupied table: its remark, trimmed and cut by
        /// <see cref="TableRemarkReminderPolicy"/>.
        /// </summary>
        public static string GetTableRemarkReminder(this TableStatus tableStatus)
        {
            return TableRemarkReminderPolicy.Normalize(tableStatus.Remark);
        }
    }
}
