/*
 * State of one table: its people, status, linked pending order, cashiers, source and deposit,
 * loaded from a data row by Create. The AdditionalInfo string carries JSON for a
 * TableStatusAdditionalInfo, which holds a table deposit and a pre-order ticket print flag. Each
 * Get and Set pair works on that JSON. A getter decodes it on every call. A setter decodes it,
 * changes one field and encodes the whole object back, so the other field keeps its value. A
 * missing or empty string reads as a zero deposit and a false flag.
 */
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    public class TableStatus
    {
        public Int64 Uid { get; set; }
        public Int64 GroupUid { get; set; }
        public Int32 UserId { get; set; }
        public Int64 RegionUid { get; set; }
        public Int64 TableUid { get; set; }
        public Int32 PeopleCount { get; set; }
        public Int32 ChildrenCount { get; set; }
        public TableInStatus Status { get; set; }
        public Int64? PendingOrderUid { get; set; }
        public Int64 CashierUid { get; set; }
        public Int64 OpenTableCashierUid { get; set; }
        public String Guiders { get; set; }
        public String MarkNo { get; set; }
        public String MarkNoCaption { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public Int64 CustomerUid { get; set; }
        public String Remark { get; set; }
        public Boolean IsPrepare { get; set; }
        public PendingOrderSourceType SourceType { get; set; }
        public Int64 SourceUid { get; set; }
        public String SourceNumber { get; set; }
        public Decimal? Deposit { get; set; }
        public Int64 DepositUid { get; set; }
        public String AdditionalInfo { get; set; }
        public Decimal? TotalAmount { get; set; }
        public Boolean Del { get; set; }
        public String UpdatedBy { get; set; }
        public Int64 RowVersion { get; set; }

        /// <summary>
        /// 营业日的开台时间
        /// </summary>
        public DateTime? BusiCreateDateTime { get; set; }
        public Int64 CustomerCategoryUid { get; set; }


        /// <summary>
        /// Returns the deposit stored in the AdditionalInfo JSON, not the Deposit property. When
        /// there is no JSON, the result is 0.
        /// </summary>
        public Decimal GetTableDeposit()
        {
            TableStatusAdditionalInfo additionalInfo = GetAdditionalInfo();
            if (additionalInfo == null)
                return 0;
            return additionalInfo.TableDeposit;
        }

        /// <summary>
        /// Read-modify-write: decodes the current JSON, or starts from an empty object when there
        /// is none, sets only TableDeposit and writes the whole object back. For example, JSON
        /// holding flag true and deposit 0 holds flag true and deposit 50 after
        /// SetTableDeposit(50).
        /// </summary>
        public void SetTableDeposit(Decimal tableDeposit)
        {
            TableStatusAdditionalInfo additionalInfo = GetAdditionalInfo();
            if (additionalInfo == null)
                additionalInfo = new TableStatusAdditionalInfo();

            additionalInfo.TableDeposit = tableDeposit;
            SetAdditionalInfo(additionalInfo);
        }
        /// <summary>
        /// Null or empty text gives null rather than a default object, so callers must check for
        /// null, as the helpers here do. Changes made to the returned object do not reach
        /// AdditionalInfo until it is passed to SetAdditionalInfo, because the property holds only
        /// the string.
        /// </summary>
        public TableStatusAdditionalInfo GetAdditionalInfo()
        {
            if (string.IsNullOrEmpty(AdditionalInfo))
                return null;

            return JsonHelper.ToObject<TableStatusAdditionalInfo>(AdditionalInfo);
        }

        /// <summary>
        /// With no JSON stored, the flag reads as false.
        /// </summary>
        public Boolean GetIsPrintPreOrderTicket()
        {
            TableStatusAdditionalInfo additionalInfo = GetAdditionalInfo();
            if (additionalInfo == null)
                return false;
            return additionalInfo.IsPrintPreOrderTicket;
        }

        /// <summary>
        /// Same read-modify-write as SetTableDeposit, so the stored deposit is kept when only the
        /// flag changes.
        /// </summary>
        public void SetIsPrintPreOrderTicket(Boolean isPrintPreOrderTicket)
        {
            TableStatusAdditionalInfo additionalInfo = GetAdditionalInfo();
            if (additionalInfo == null)
                additionalInfo = new TableStatusAdditionalInfo();

            additionalInfo.IsPrintPreOrderTicket = isPrintPreOrderTicket;
            SetAdditionalInfo(additionalInfo);
        }

        /// <summary>
        /// A null argument is ignored and leaves the existing JSON as it is. This method therefore
        /// cannot clear AdditionalInfo; set the property to null or empty for that.
        /// </summary>
        public void SetAdditionalInfo(TableStatusAdditionalInfo additionalInfo)
        {
            if (additionalInfo != null)
                AdditionalInfo = JsonHelper.ToJson<TableStatusAdditionalInfo>(additionalInfo);
        }

        /// <summary>
        /// Maps columns by name. pendingOrderUid and totalAmount are read with GetNullableValue,
        /// while deposit uses GetValue with Decimal?. MarkNoCaption and BusiCreateDateTime are not
        /// read here, so both stay null.
        /// </summary>
        public static TableStatus Create(DataRow row)
        {
            return new TableStatus()
            {
                CashierUid = row.GetValue<Int64>("cashierUid"),
                OpenTableCashierUid = row.GetValue<Int64>("openTableCashierUid"),
                CreatedDateTime = row.GetValue<DateTime>("createdDateTime"),
                Guiders = row.GetValue<String>("guiders"),
                MarkNo = row.GetValue<String>("markNo"),
                PendingOrderUid = row.GetNullableValue<Int64>("pendingOrderUid"),
                PeopleCount = row.GetValue<Int32>("peopleCount"),
                ChildrenCount = row.GetValue<Int32>("childrenCount"),
                RegionUid = row.GetValue<Int64>("regionUid"),
                Status = row.GetValue<TableInStatus>("status"),
                TableUid = row.GetValue<Int64>("tableUid"),
                Uid = row.GetValue<Int64>("uid"),
                GroupUid = row.GetValue<Int64>("GroupUid"),
                UpdatedDateTime = row.GetValue<DateTime>("updatedDateTime"),
                UserId = row.GetValue<Int32>("userId"),
                CustomerUid = row.GetValue<Int64>("customerUid"),
                Remark = row.GetValue<String>("remark"),
                IsPrepare = row.GetValue<Boolean>("isPrepare"),
                SourceType = row.GetValue<PendingOrderSourceType>("sourceType"),
                SourceUid = row.GetValue<Int64>("sourceUid"),
                SourceNumber = row.GetValue<String>("sourceNumber"),
                Deposit = row.GetValue<Decimal?>("deposit"),
                DepositUid = row.GetValue<Int64>("depositUid"),
                CustomerCategoryUid = row.GetValue<Int64>("customerCategoryUid"),
                AdditionalInfo = row.GetValue<String>("additionalInfo"),
                TotalAmount = row.GetNullableValue<Decimal>("totalAmount"),
                RowVersion = row.GetValue<Int64>("rowVersion"),
                Del = row.GetValue<Boolean>("del"),
                UpdatedBy = row.GetValue<String>("updatedBy")
            };
        }
    }
}
