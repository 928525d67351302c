/*
 * Turns a table status into its plain integer code.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public class TableInStatusUtil
    {
        public static Int32 GetTableState(TableInStatus tableState)
        {
            // Each named case sets the same number as the enum's own value. A value outside the
            // five named ones falls through to 0, the same as Normal: (TableInStatus)40 gives 0
            // here, while a plain cast would give 40.
            Int32 status = 0;
            switch(tableState)
            {
                case TableInStatus.Normal:
                    status = 0;
                    break;
                case TableInStatus.BookedUp:
                    status = 10;
                    break;
                case TableInStatus.Ordered:
                    status = 20;
                    break;
                case TableInStatus.Paid:
                    status = 30;
                    break;
                case TableInStatus.ToBeCleared:
                    status = 50;
                    break;
            }
            return status;
        }
    }
}
