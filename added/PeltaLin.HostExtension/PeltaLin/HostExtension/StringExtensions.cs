/*
 * Extension methods: a string gets the framework's null-or-whitespace test as an instance call,
 * and a table state gets its stored numeric code through TableInStatusUtil.
 */
namespace PeltaLin.HostExtension
{
    public static class StringExtensions
    {
        /// <summary>
        /// Works on a null receiver too, and returns true for it.
        /// </summary>
        public static bool IsNullOrWhiteSpace(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }
    }
}

namespace PeltaLin.HostExtension
{
    public static class TableInStatusExtensions
    {
        /// <summary>
        /// The stored numeric code of the table state (TableInStatusUtil.GetTableState).
        /// </summary>
        public static int GetTableState(this TableInStatus tableState)
        {
            return PeltaLin.HostExtension.Objects.TableInStatusUtil.GetTableState(tableState);
        }
    }
}
