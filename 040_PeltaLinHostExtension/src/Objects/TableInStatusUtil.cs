/*
 * Converts a TableInStatus value to the integer code stored for that table state.
 */
namespace PeltaLin.HostExtension.Objects
{
    public class TableInStatusUtil
    {
        /// <summary>
        /// Normal gives 0, BookedUp 10, Ordered 20, Paid 30, ToBeCleared 50; any other value falls
        /// to default and also gives 0, the same as Normal.
        /// </summary>
        public static int GetTableState(TableInStatus tableState)
        {
            int result = 0;
            switch (tableState)
            {
                case TableInStatus.Normal:
                    result = 0;
                    break;
                case TableInStatus.BookedUp:
                    result = 10;
                    break;
                case TableInStatus.Ordered:
                    result = 20;
                    break;
                case TableInStatus.Paid:
                    result = 30;
                    break;
                case TableInStatus.ToBeCleared:
                    result = 50;
                    break;
                default:
                    break;
            }
            return result;
        }
    }
}
