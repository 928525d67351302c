/*
 * Plain settings record for a user's daily cashier summary, with optional business begin and end
 * times.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public class CashierDailySummaryConfig
    {
        public  int id { get; set; }
        public int userId { get; set; }
        public int clientEnable { get; set; }

        public  DateTime? businessBeginTime { get; set; }
        public  DateTime? businessEndTime { get; set; }
    }
}
