/*
 * Serializable snapshot of a saved hang order: the user, the order uid, the order and item content
 * as text, and a time. Create builds it from a data row.
 */
using System;
using System.Data;

using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class HangOrderBackup
    {
        public Int32 UserId { get; set; }
 
        public Int64 HangOrderUid { get; set; }
 
        public String HangOrderContent { get; set; }
 
        public String HangOrderItemContent { get; set; }
 
        public DateTime HangOrderDateTime { get; set; }
 
 
        /// <summary>
        /// Reads each column through GetValue with a typed fallback; the literals 0 and 0L also fix
        /// the Int32 and Int64 types.
        /// </summary>
        public static HangOrderBackup Create(DataRow row)
        {
            return new HangOrderBackup
            {
 
                    UserId = row.GetValue("userId", 0),
                 HangOrderUid = row.GetValue("HangOrderUid", 0L),
                 HangOrderContent = row.GetValue<string>("HangOrderContent", null),
                 HangOrderItemContent = row.GetValue<string>("HangOrderItemContent", null),
                 HangOrderDateTime = row.GetValue("HangOrderDateTime", default(DateTime))
            };
        }
    }
}
