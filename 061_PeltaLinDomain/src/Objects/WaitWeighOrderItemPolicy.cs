/*
 * Decides how an order item for a weighed product is confirmed and shown while its weight is
 * unknown, returning an immutable ConfirmResult, printing "-" for wait-weigh items and checking
 * the electronic scale setting.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public static class WaitWeighOrderItemPolicy
    {
        public static ConfirmResult ApplyConfirmResult(bool isWeighProduct, bool isWaitWeighSelected, decimal quantity)
        {
            // Weighed products with wait-weigh selected or quantity at most 0 confirm as
            // wait-weigh with quantity 1, e.g. (true, false, 0) gives (true, true, 1); otherwise
            // quantity at most 0 blocks confirmation and a positive one is kept.
            if (isWeighProduct && (isWaitWeighSelected || quantity <= 0m))
            {
                return new ConfirmResult(true, true, 1m);
            }

            if (quantity <= 0m)
            {
                return new ConfirmResult(false, false, quantity);
            }

            return new ConfirmResult(true, false, quantity);
        }

        public static string GetDisplayQuantity(bool isWaitWeigh, decimal quantity)
        {
            // The 0.### format keeps up to three decimals and drops trailing zeros, so 2.5000
            // shows 2.5 and 1.23456 shows 1.235; subtotals use two.
            return isWaitWeigh ? "-" : quantity.ToString("0.###");
        }

        public static string GetDisplaySubtotal(bool isWaitWeigh, decimal subtotal)
        {
            return isWaitWeigh ? "-" : subtotal.ToString("0.##");
        }

        public static bool ShouldDefaultToManualInput(bool isWeighProduct, bool isShowWaitWeigh, bool hasElectronicScaleSetting)
        {
            return isWeighProduct && isShowWaitWeigh && !hasElectronicScaleSetting;
        }

        public static bool IsElectronicScaleSettingConfigured(string settingValue)
        {
            if (string.IsNullOrWhiteSpace(settingValue) || settingValue == "-")
            {
                return false;
            }

            // The setting must split into exactly two non-blank parts around one dash with a
            // positive integer after it: A-2 passes, while A-0, A- and A-B-2 fail.
            string[] settingParts = settingValue.Split('-');
            if (settingParts.Length != 2 || string.IsNullOrWhiteSpace(settingParts[0]) || string.IsNullOrWhiteSpace(settingParts[1]))
            {
                return false;
            }

            int pointNum;
            string pointNumText = settingParts[1].Trim();
            return int.TryParse(pointNumText, out pointNum) && pointNum > 0;
        }

        public static bool IsWaitWeighOrderItem(int? isWaitWeigh)
        {
            return isWaitWeigh == 1;
        }

        public class ConfirmResult
        {
            public ConfirmResult(bool canConfirm, bool isWaitWeigh, decimal quantity)
            {
                CanConfirm = canConfirm;
                IsWaitWeigh = isWaitWeigh;
                Quantity = quantity;
            }

            public bool CanConfirm { get; private set; }
            public bool IsWaitWeigh { get; private set; }
            public decimal Quantity { get; private set; }
        }
    }
}
