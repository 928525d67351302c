/*
 * Builds a flat table record from a DataRow by reading named columns. Each read passes a typed
 * fallback value: zero for the amount, count and ids.
 */
using PeltaLin.Domain.Objects;
using System.Data;

namespace PeltaLin.HostExtension.Objects
{
    public class RestaurantTable_Host
    {
        public long Uid { get; set; }
        public int UserId { get; set; }
        public long TableUid { get; set; }
        public int PeopleCount { get; set; }
        public int TableState { get; set; }        
        public decimal TotalAmount { get; set; }

        public static RestaurantTable_Host Create(DataRow row)
        {
            var retVal = new RestaurantTable_Host();

            retVal.TotalAmount = row.GetValue("totalAmount", (decimal)0);
            retVal.PeopleCount = row.GetValue("peopleCount", 0);
            // The column is read as a TableInStatus and converted to the int TableState through
            // GetTableState.
            retVal.TableState = row.GetValue("tableState", default(TableInStatus)).GetTableState();
            retVal.TableUid = row.GetValue("tableUid", (long)0);
            retVal.Uid = row.GetValue("uid", (long)0);
            retVal.UserId = row.GetValue("userId", 0);

            return retVal;
        }
    }

}
