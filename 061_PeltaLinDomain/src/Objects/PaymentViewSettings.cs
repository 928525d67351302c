/*
 * Plain settings object for the payment screen: on/off flags, a brand prefix and range kept as
 * strings, and a set of discount rates. The settings service fills it from stored keys and writes
 * it back.
 */
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public class PaymentViewSettings
    {
        public bool DisplayBrandBoxEnabled { get; set; }

        public bool AutomaticallyGenerateBrandEnabled { get; set; }

        public string BrandPrefix { get; set; }

        public string BrandMinValue { get; set; }

        public string BrandMaxValue { get; set; }

        public bool IsDine { get; set; }

        public bool IsTakeOut { get; set; }

        public bool IsDelivery { get; set; }

        public bool PrintTicketEnabled { get;set; }

        public bool DisplayFeedbackQRCodeOnTicketEnabled { get; set; }

        /// <summary>
        /// A set, so a rate entered twice is kept once; the service stores it as comma-joined text.
        /// </summary>
        public HashSet<decimal> CustomOrderDiscountRates { get; set; }

        public bool RemindToSelectGuiderEnabled { get; set; }

        public bool NotInputAmountOnCashEnabled { get; set; }

        public bool NotInputAmountOnCustomPayEnabled { get; set; }

        public bool SyncSubmitCustomerOrderEnabled { get; set; }

        // 数字键盘输入开关设置
        public bool NumericKeyboardEnabled { get; set; }
    }
}
