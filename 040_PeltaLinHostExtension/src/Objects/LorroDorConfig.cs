/*
 * Represents one stored record keyed by Id and MarkNo. It holds a title, deposit, remark, the
 * owning user, cashier and customer ids, two timestamps and a Del flag, and it builds itself from
 * a database row through Create.
 */
using System;
using System.Data;

namespace PeltaLin.HostExtension.Objects
{
    public class LorroDorConfig
    {
        public long Id { get; set; }
        public int UserId { get; set; }

        public string MarkNo { get; set; }


        public string Title { get; set; }


        public long CashierUid { get; set; }


        public long CustomerUid { get; set; }


        public decimal Deposit { get; set; }


        public string Remark { get; set; }


        public DateTime CreateDateTime { get; set; }


        public DateTime UpdateDateTime { get; set; }


        public bool Del { get; set; }

        /// <summary>
        /// Maps each property from the camelCase column of the same name through the GetValue
        /// extension. The column names are plain strings, so each one must match the table schema
        /// exactly.
        /// </summary>
        internal static LorroDorConfig Create(DataRow row)
        {
            return new LorroDorConfig
            {
                Id = row.GetValue<long>("id"),
                UserId = row.GetValue<int>("userId"),
                MarkNo = row.GetValue<string>("markNo"),
                Title = row.GetValue<string>("title"),
                CashierUid = row.GetValue<long>("cashierUid"),
                CustomerUid = row.GetValue<long>("customerUid"),
                Deposit = row.GetValue<decimal>("deposit"),
                Remark = row.GetValue<string>("remark"),
                CreateDateTime = row.GetValue<DateTime>("createDateTime"),
                UpdateDateTime = row.GetValue<DateTime>("updateDateTime"),
                Del = row.GetValue<bool>("del")
            };
        }
    }
}
