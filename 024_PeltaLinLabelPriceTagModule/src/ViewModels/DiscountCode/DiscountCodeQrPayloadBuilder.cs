/*
 * Builds the signed text for a discount-code QR label from one print item. The text holds a fixed
 * prefix, a type letter (W for weighed products, S otherwise), the cleaned barcode, the discounted
 * amount in hundredths, a timestamp and a quantity field, then a short HMAC-SHA256 tag. The type
 * letter also picks the quantity field: weighed items send W scaled by 1000, others send Q as a
 * plain count. If any value cannot become an in-range whole number, Build returns an empty string
 * rather than a partial payload.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PeltaLin.LabelPriceTagModule.ViewModels.DiscountCode
{
    internal static class DiscountCodeQrPayloadBuilder
    {
        /// <summary>
        /// Its UTF-8 bytes key the HMAC in BuildSignature, so changing it changes every SIG value.
        /// </summary>
        private const string SignSecret = "<QR_SIGN_SECRET>";

        public static string Build(DiscountCodePrintItemViewModel item)
        {
            if (item == null)
            {
                return string.Empty;
            }

            var isWeight = IsWeightProduct(item.ProductUid);
            var typeCode = isWeight ? "W" : "S";
            var barcode = NormalizeBarcode(item.Barcode);
            string afterDiscountAmount;
            if (!TryFormatFieldValue(item.SpecialSubtotal, 100m, 0, out afterDiscountAmount))
            {
                return string.Empty;
            }

            // The timestamp is local time to the second, so the same item built in a different
            // second gets a different payload and signature.
            var ts = DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
            var quantityField = isWeight
                ? BuildQuantityField("W", item.ProductQuantity, 1000m)
                : BuildQuantityField("Q", item.ProductQuantity, 1m);
            if (string.IsNullOrWhiteSpace(quantityField))
            {
                return string.Empty;
            }

            var payloadWithoutSig = string.Format(
                CultureInfo.InvariantCulture,
                "DQ1|T={0}|B={1}|A={2}|TS={3}|{4}",
                typeCode,
                barcode,
                afterDiscountAmount,
                ts,
                quantityField);
            var sig = BuildSignature(payloadWithoutSig);
            return string.Format(CultureInfo.InvariantCulture, "{0}|SIG={1}", payloadWithoutSig, sig);
        }

        private static bool IsWeightProduct(long productUid)
        {
            if (productUid <= 0)
            {
                return false;
            }

            // A missing repository, or a productUid of 0 or less, falls back to type S.
            var repo = ObjectsContainer.GetObject<IProductRepository>(false);
            return repo != null && repo.IsWeighProduct(productUid);
        }

        private static string NormalizeBarcode(string barcode)
        {
            var normalized = string.IsNullOrWhiteSpace(barcode) ? "00000" : barcode.Trim();
            // '|' is the field separator, so removing it keeps the barcode from splitting the
            // payload. A barcode made only of such characters becomes 00000.
            normalized = normalized.Replace("|", string.Empty).Replace(" ", string.Empty);
            return string.IsNullOrWhiteSpace(normalized) ? "00000" : normalized;
        }

        private static string BuildQuantityField(string fieldName, decimal value, decimal scale)
        {
            string fixedValue;
            if (!TryFormatFieldValue(value, scale, 1, out fixedValue))
            {
                return string.Empty;
            }

            return string.Format(CultureInfo.InvariantCulture, "{0}={1}", fieldName, fixedValue);
        }

        private static bool TryFormatFieldValue(decimal value, decimal scale, long minValue, out string fieldValue)
        {
            fieldValue = string.Empty;
            try
            {
                // For example, 12.345 times 100 is 1234.5, which rounds away from zero to 1235.
                // Amounts allow 0 but quantities need at least 1, so a weight of 0.0004 scales to
                // 0.4, rounds to 0 and fails the whole payload. A product too large for decimal
                // throws OverflowException, which is caught below.
                var scaled = decimal.Round(value * scale, 0, MidpointRounding.AwayFromZero);
                if (scaled < minValue || scaled > long.MaxValue)
                {
                    return false;
                }

                fieldValue = ((long)scaled).ToString(CultureInfo.InvariantCulture);
                return !string.IsNullOrWhiteSpace(fieldValue);
            }
            catch (OverflowException)
            {
                return false;
            }
        }

        private static string BuildSignature(string payloadWithoutSig)
        {
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(SignSecret)))
            {
                var digest = hmac.ComputeHash(Encoding.UTF8.GetBytes(payloadWithoutSig));
                var sb = new StringBuilder(digest.Length * 2);
                foreach (var b in digest)
                {
                    sb.Append(b.ToString("x2", CultureInfo.InvariantCulture));
                }

                var signature = sb.ToString();
                // Only the first 5 of the 64 lowercase hex digits are kept, and they are
                // uppercased.
                return signature.Length < 5 ? "00000" : signature.Substring(0, 5).ToUpperInvariant();
            }
        }
    }
}
