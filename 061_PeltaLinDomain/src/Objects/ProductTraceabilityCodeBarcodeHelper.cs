/*
 * Recognizes traceability-code product links and extracts their ids. TryParse first reduces the
 * input to a path: the absolute path of a full URI, or otherwise the raw text with any query and
 * fragment cut off. It then looks for a segment "t" followed by a user id, a setting id, a
 * setting-product id and a URL-escaped barcode. IsTraceabilityCodeProductLink only reports whether
 * TryParse succeeds.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public class ProductTraceabilityCodeBarcodeInfo
    {
        public int UserId { get; set; }

        public long SettingId { get; set; }

        public long SettingProductId { get; set; }

        public string ProductBarcode { get; set; }
    }

    public static class ProductTraceabilityCodeBarcodeHelper
    {
        public static bool TryParse(string text, out ProductTraceabilityCodeBarcodeInfo info)
        {
            info = null;
            if (string.IsNullOrWhiteSpace(text))
            {
                return false;
            }

            // GetPath returns AbsolutePath for absolute URIs, which drops host and query. Plain
            // text keeps them and is cut at "?" and "#" below.
            var path = GetPath(text.Trim());
            if (string.IsNullOrWhiteSpace(path))
            {
                return false;
            }

            var queryIndex = path.IndexOf('?');
            if (queryIndex >= 0)
            {
                path = path.Substring(0, queryIndex);
            }

            var hashIndex = path.IndexOf('#');
            if (hashIndex >= 0)
            {
                path = path.Substring(0, hashIndex);
            }

            // Example: "/x/t/12/34/56/AB%20C" splits into x, t, 12, 34, 56, AB%20C. The "t" at
            // index 1 yields user 12, setting 34, setting product 56 and barcode "AB C".
            var segments = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            for (var i = 0; i < segments.Length; i++)
            {
                if (!string.Equals(segments[i], "t", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                // Four segments must follow "t". Only the first "t" is examined, because every
                // path after a match returns.
                if (segments.Length <= i + 4)
                {
                    return false;
                }

                int userId;
                long settingId;
                long productId;
                if (!(int.TryParse(segments[i + 1], out userId)
                    && long.TryParse(segments[i + 2], out settingId)
                    && long.TryParse(segments[i + 3], out productId)
                    && userId > 0
                    && settingId > 0
                    && productId > 0))
                {
                    return false;
                }

                // The barcode is unescaped and then trimmed; a blank result fails the whole parse.
                var barcode = Uri.UnescapeDataString(segments[i + 4] ?? string.Empty).Trim();
                if (string.IsNullOrWhiteSpace(barcode))
                {
                    return false;
                }

                info = new ProductTraceabilityCodeBarcodeInfo
                {
                    UserId = userId,
                    SettingId = settingId,
                    SettingProductId = productId,
                    ProductBarcode = barcode
                };
                return true;
            }

            return false;
        }

        public static bool IsTraceabilityCodeProductLink(string text)
        {
            ProductTraceabilityCodeBarcodeInfo info;
            return TryParse(text, out info);
        }

        private static string GetPath(string text)
        {
            Uri uri;
            if (Uri.TryCreate(text, UriKind.Absolute, out uri))
            {
                return uri.AbsolutePath;
            }

            return text;
        }
    }
}
