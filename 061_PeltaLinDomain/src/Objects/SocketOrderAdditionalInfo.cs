/*
 * Builds order additional-info records from data rows. Get reads the order number, two nullable
 * dates, two integer notice flags and a preparation notice parsed from JSON into
 * PreparationNoticeDTO. Get never sets DeviceNumber or IsNew, so objects built this way keep null
 * and false for those two.
 */
namespace PeltaLin.Domain.Objects
{
    using PeltaLin.Infrastructure.Extensions;
    using System;
    using System.Data;

    public class SocketOrderAdditionalInfo
    {
        public string OrderNo { get; set; }
        public DateTime? SelfTakeAvgPrepareDate { get; set; }
        public DateTime? PreparationDate { get; set; }
        public string DeviceNumber { get; set; }
        public bool IsNew { get; set; }
        public int IsLowIncomeOrderNotice { get; set; }
        public PreparationNoticeDTO PreparationNoticeData { get; set; }
        public int IsPreparationNotice { get; set; }

        /// <summary>
        /// Nullable reads keep a database null as null instead of producing a fabricated date. The
        /// two flags default to 0, and preparationNoticeData falls back to null, so callers must
        /// check PreparationNoticeData before reading its times or day sequence.
        /// </summary>
        public static SocketOrderAdditionalInfo Get(DataRow row)
        {
            return new SocketOrderAdditionalInfo
            {
                OrderNo = row.GetValue<string>("orderNo", null, null, null),
                SelfTakeAvgPrepareDate = row.GetNullableValue<DateTime>("selfTakeAvgPrepareDate", null, null, null),
                PreparationDate = row.GetNullableValue<DateTime>("preparationDate", null, null, null),
                IsLowIncomeOrderNotice = row.GetValue<int>("isLowIncomeOrderNotice", 0, null, null),
                PreparationNoticeData = row.GetJsonValue("preparationNoticeData", (PreparationNoticeDTO)null),
                IsPreparationNotice = row.GetValue<int>("isPreparationNotice", 0, null, null),
            };
        }
    }
}
