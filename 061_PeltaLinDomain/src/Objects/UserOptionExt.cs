/*
 * Holds a user's printer template choices and change-rounding settings, read from one database row
 * by Create. The balanceWipeHalveMode code is interpreted only through the two extension methods,
 * which return fixed defaults when the options object is null. ManualWipeZeroSetting, loaded from
 * a JSON column, decides for each currency unit whether it may be wiped.
 */
using System;
using System.Data;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class UserOptionExt
    {
        public long UserId { get; set; }
        /// <summary>
        /// Unlike the other Selected fields, this one is a non-nullable int and is read with
        /// GetValue&lt;int&gt;.
        /// </summary>
        public int SelectedPreTicketPrinterTemplate { get; set; }
		public string PreTicketPrinterTemplate { get; set; }
        public string PreTicketPrinterTemplate80 { get; set; }


        public int? SelectedDeliveryPrinterTemplate { get; set; }
        public string DeliveryPrinterTemplate { get; set; }
        public string DeliveryPrinterTemplate80 { get; set; }
        public string DeliveryPrinterTemplate110 { get; set; }

        public int? SelectedReservePrinterTemplate { get; set; }
        public string ReservePrinterTemplate { get; set; }
        public string ReservePrinterTemplate80 { get; set; }
        public string ReservePrinterTemplate110 { get; set; }

        public int? SelectedOrderVoucherPrinterTemplate { get; set; }
        public string OrderVoucherPrinterTemplate { get; set; }
        public string OrderVoucherPrinterTemplate80 { get; set; }
        public string OrderVoucherPrinterTemplate110 { get; set; }

        /// <summary>
        /// 手动抹零设置
        /// </summary>
        public ManualWipeZeroSetting manualBalanceWipeMode { get; set; }

        /// <summary>
        /// 抹尾差设置
        /// </summary>
        public int? balanceWipeHalveMode { get; set; }

        /// <summary>
        /// Each property comes from the column of the same name in camel case;
        /// manualBalanceWipeMode goes through GetJsonValue and the optional selections go through
        /// GetNullableValue.
        /// </summary>
        internal static UserOptionExt Create(DataRow row)
        {
            return new UserOptionExt
            {
                balanceWipeHalveMode = row.GetNullableValue<int>("balanceWipeHalveMode"),
                DeliveryPrinterTemplate = row.GetValue<string>("deliveryPrinterTemplate"),
                DeliveryPrinterTemplate110 = row.GetValue<string>("deliveryPrinterTemplate110"),
                DeliveryPrinterTemplate80 = row.GetValue<string>("deliveryPrinterTemplate80"),
                manualBalanceWipeMode = row.GetJsonValue<ManualWipeZeroSetting>("manualBalanceWipeMode"),
                OrderVoucherPrinterTemplate = row.GetValue<string>("orderVoucherPrinterTemplate"),
                OrderVoucherPrinterTemplate110 = row.GetValue<string>("orderVoucherPrinterTemplate110"),
                OrderVoucherPrinterTemplate80 = row.GetValue<string>("orderVoucherPrinterTemplate80"),
                PreTicketPrinterTemplate = row.GetValue<string>("preTicketPrinterTemplate"),
                PreTicketPrinterTemplate80 = row.GetValue<string>("preTicketPrinterTemplate80"),
                ReservePrinterTemplate = row.GetValue<string>("reservePrinterTemplate"),
                ReservePrinterTemplate110 = row.GetValue<string>("reservePrinterTemplate110"),
                ReservePrinterTemplate80 = row.GetValue<string>("reservePrinterTemplate80"),
                SelectedDeliveryPrinterTemplate = row.GetNullableValue<int>("selectedDeliveryPrinterTemplate"),
                SelectedOrderVoucherPrinterTemplate = row.GetNullableValue<int>("selectedOrderVoucherPrinterTemplate"),
                SelectedPreTicketPrinterTemplate = row.GetValue<int>("selectedPreTicketPrinterTemplate"),
                SelectedReservePrinterTemplate = row.GetNullableValue<int>("selectedReservePrinterTemplate"),
                UserId = row.GetValue<long>("userId")
            };
        }
    }

    public static class UserOptionExtExtensions
    {
        /// <summary>
        /// Returns true for a null options object and for mode null, 0 or 2, and false otherwise;
        /// for example, mode 1 gives false.
        /// </summary>
        public static bool GetManualBalanceWipeHalveMode(this UserOptionExt userOptionExt)
        {
            if (userOptionExt == null) return true;
            if (userOptionExt.balanceWipeHalveMode == 0 ||
                userOptionExt.balanceWipeHalveMode == null ||
                userOptionExt.balanceWipeHalveMode == 2)
                return true;

            return false;
        }

        /// <summary>
        /// True only for mode 2. Mode 2 therefore turns on both manual and automatic handling, mode
        /// 0 or null turns on only manual, and mode 1 turns on neither. A null options object gives
        /// false here, unlike the manual check.
        /// </summary>
        public static bool GetAutoBalanceWipeHalveMode(this UserOptionExt userOptionExt)
        {
            if (userOptionExt == null) return false;
            if (userOptionExt.balanceWipeHalveMode == 2) return true;

            return false;
        }
    }

    /// <summary>
    /// Per-unit wipe flags for ten yuan, yuan, jiao and fen, each treated as on only when it equals
    /// exactly 1.
    /// </summary>
    public class ManualWipeZeroSetting
    {
        public int balanceWipeZeroJiao { get; set; }
        public int balanceWipeZeroFen { get; set; }
        public int balanceWipeZeroYuan { get; set; }
        public int balanceWipeZeroTenYuan { get; set; }

        /// <summary>
        /// When 1, it overrides every per-unit flag and all four Enable methods return true.
        /// </summary>
        public int manualWipe { get; set; }

        /// <summary>
        /// Example: manualWipe 0 with balanceWipeZeroJiao 2 gives false, because only the value 1
        /// counts; the other three methods follow the same rule.
        /// </summary>
        public bool EnableWipeZeroJiao()
        {
            if (manualWipe == 1) return true;
            return balanceWipeZeroJiao == 1;
        }

        public bool EnableWipeZeroFen()
        {
            if (manualWipe == 1) return true;
            return balanceWipeZeroFen == 1;
        }

        public bool EnableWipeZeroYuan()
        {
            if (manualWipe == 1) return true;
            return balanceWipeZeroYuan == 1;
        }

        public bool EnableWipeZeroTenYuan()
        {
            if (manualWipe == 1) return true;
            return balanceWipeZeroTenYuan == 1;
        }
    }
}
