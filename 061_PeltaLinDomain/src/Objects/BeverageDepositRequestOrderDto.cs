/*
 * Models a beverage deposit request order as it travels over JSON, with its line items and
 * per-item operation and stage snapshots. Two static policies sit beside it: one builds and checks
 * the search date window, the other turns status codes into confirm rights and display names.
 * Newtonsoft attributes rename several properties on the wire and keep the operation and stage
 * lists out of JSON. Callers take a default window from CreateDefaultRange, check user-chosen
 * dates with TryValidate, and consult the status policy before offering confirmation.
 */
using PeltaLin.Core.Json;

using Newtonsoft.Json;

using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
   public class BeverageDepositRequestOrderDto
    {
        public int id { get; set; }
        public int userId { get; set; }
        public long uid { get; set; }
        /// <summary>
        /// This JsonProperty name, like the others below, is the exact key read and written in
        /// JSON, so it must stay as written even where it differs from the property name.
        /// </summary>
        [JsonProperty(PropertyName ="reqquestOrderNo")]
        public string requestOrderNo { get; set; }
        public int requestType { get; set; }

        [JsonProperty(PropertyName = "requestCashirUid")]
        public long requesterCashierUid { get; set; }
        public string requesterCashierName { get; set; }
        public long? auditorCashierUid { get; set; }
        public string auditorCashierName { get; set; }
        public int status { get; set; }
        [JsonProperty(PropertyName ="requestDateTime")]
        public DateTime? createDateTime { get; set; }
        public DateTime? updateDateTime { get; set; }
        public DateTime? auditDateTime { get; set; }
        [JsonProperty(PropertyName = "beveragedepositorderUid")]
        public long beverageDepositOrderUid { get; set; }
        [JsonProperty(PropertyName ="depositOrderNo")]
        public string beverageDepositOrderNo { get; set; }
        public string customerName { get; set; }
        public string customerTel { get; set; }
        public long? customerUid { get; set; }
        public string customerNumber { get; set; }
        public string tableNo { get; set; }
        public string tableCardNo { get; set; }
        public string areaNumber { get; set; }
        public string ticketSn { get; set; }
        public string remark { get; set; }
        public string delReason { get; set; }
        /// <summary>
        /// Starts as an empty list, so code that adds or iterates items never meets null unless
        /// null is assigned to it.
        /// </summary>
        public List<BeverageDepositRequestOrderItem> items { get; set; } = new List<BeverageDepositRequestOrderItem>();
        /// <summary>
        /// The three JsonIgnore lists are neither written to nor read from JSON and start as null,
        /// so they only hold data set in code.
        /// </summary>
        [JsonIgnore]
        public List<BeverageDepositRequestOrderOperateItem> operateItems { get; set; }
        [JsonIgnore]
        public List<BeverageDepositRequestOrderStage> beforeOperateStages { get; set; }
        [JsonIgnore]
        public List<BeverageDepositRequestOrderStage> afterOperateStages { get; set; }
    }

    /// <summary>
    /// One line of a request; operationStage, operateType and status are plain integer codes, and
    /// the nullable fields stay null when the payload omits them.
    /// </summary>
    public class BeverageDepositRequestOrderItem
    {
        public int id { get; set; }
        public int userId { get; set; }
        public long requestOrderUid { get; set; }
        public DateTime? createDateTime { get; set; }
        public DateTime? updateDateTime { get; set; }
        public int status { get; set; }
        public int requestType { get; set; }
        public int operationStage { get; set; }
        public long? depositOrderItemId { get; set; }
        public long productUid { get; set; }
        public int operateType { get; set; }
        public string markNumber { get; set; }
        public decimal residualRate { get; set; }
        public decimal depositQuantity { get; set; }
        public decimal? remainQuantity { get; set; }
        public string remark { get; set; }
        public DateTime? depositDateTime { get; set; }
        public DateTime? expiredDateTime { get; set; }
        public int? backToProductStock { get; set; }
    }

    public class BeverageDepositRequestOrderOperateItem
    {
        public long beverageDepositOrderItemId { get; set; }
        public long productUid { get; set; }
        public string productName { get; set; }
        public int operateType { get; set; }
        public decimal operateQuantity { get; set; }
        public decimal residualRate { get; set; }
        public string remark { get; set; }
    }

    public class BeverageDepositRequestOrderStage
    {
        public long beverageDepositOrderItemId { get; set; }
        public int operationStage { get; set; }
        public long productUid { get; set; }
        public decimal remainQuantity { get; set; }
        public decimal residualRate { get; set; }
        public int operateType { get; set; }
        public string markNumber { get; set; }
        public decimal depositQuantity { get; set; }
        public string remark { get; set; }
        public DateTime? depositDateTime { get; set; }
        public DateTime? expiredDateTime { get; set; }
        public int? backToProductStock { get; set; }
    }


    public class BeverageDepositRequestOrderSearchDateRange
    {
        public BeverageDepositRequestOrderSearchDateRange(DateTime startTime, DateTime endTime)
        {
            StartTime = startTime;
            EndTime = endTime;
        }

        public DateTime StartTime { get; private set; }
        public DateTime EndTime { get; private set; }
    }

    public static class BeverageDepositRequestOrderSearchDateRangePolicy
    {
        public const int MaxRangeDays = 7;

        /// <summary>
        /// Returns a three-day window ending at midnight of today: for today the 10th at 15:30,
        /// endTime is the 10th 00:00 and startTime the 8th 00:00, a span TryValidate counts as 3
        /// days and accepts.
        /// </summary>
        public static BeverageDepositRequestOrderSearchDateRange CreateDefaultRange(DateTime today)
        {
            DateTime endTime = today.Date;
            DateTime startTime = endTime.AddDays(-2);
            return new BeverageDepositRequestOrderSearchDateRange(startTime, endTime);
        }

        /// <summary>
        /// Compares calendar dates only, dropping the time of day, and counts both ends: the 1st to
        /// the 7th gives 6 + 1 = 7 days and passes, the 1st to the 8th gives 8 and fails. On
        /// success errorMessage is an empty string, not null.
        /// </summary>
        public static bool TryValidate(DateTime startTime, DateTime endTime, out string errorMessage)
        {
            DateTime startDate = startTime.Date;
            DateTime endDate = endTime.Date;

            if (startDate > endDate)
            {
                errorMessage = "开始日期不能晚于结束日期";
                return false;
            }

            int spanDays = (endDate - startDate).Days + 1;
            if (spanDays > MaxRangeDays)
            {
                errorMessage = "申请单查询时间区间不能超过7天";
                return false;
            }

            errorMessage = string.Empty;
            return true;
        }
    }

    /// <summary>
    /// Several names share one code: 0 is both new and pending, and 100 is confirmed, approved and
    /// audited. As a result IsAuditPassed and IsAudited always agree, and GetStatusName can use
    /// only one name per code in its switch.
    /// </summary>
    public static class BeverageDepositRequestOrderPolicy
    {
        public const int StatusVoid = -1;
        public const int StatusNew = 0;
        public const int StatusPending = 0;
        public const int StatusConfirmed = 100;
        public const int StatusApproved = 100;
        public const int StatusAudited = 100;

        /// <summary>
        /// Needs both the permission flag and status 0; ShouldShowConfirmCommand returns the same
        /// result, so a shown command always matches an allowed action.
        /// </summary>
        public static bool CanConfirm(int status, bool hasConfirmAuth)
        {
            return hasConfirmAuth && status == StatusNew;
        }

        public static bool ShouldShowConfirmCommand(int status, bool hasConfirmAuth)
        {
            return CanConfirm(status, hasConfirmAuth);
        }
        public static bool IsAuditPassed(int status)
        {
            return status == StatusConfirmed;
        }

        public static bool IsAudited(int status)
        {
            return status == StatusConfirmed;
        }

        public static string GetStatusName(int status)
        {
            switch (status)
            {
                case StatusVoid:
                    return "已作废";
                case StatusPending:
                    return "待确认";
                case StatusConfirmed:
                    return "已确认";
                // Any code other than -1, 0 or 100 ends up here.
                default:
                    return "未知";
            }
        }
    }
}
