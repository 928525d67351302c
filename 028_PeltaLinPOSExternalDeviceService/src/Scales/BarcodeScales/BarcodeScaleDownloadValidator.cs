/*
 * Checks a product list against barcode-scale limits and collects the problems into a result
 * object that yields a short user message and a fuller log text. Both public entry points run the
 * PLU duplicate check first. Only the download check then adds rules tied to the device's
 * manufacturer. Each rule adds one entry per failing group or rule, not per product, so the
 * user-facing count reflects kinds of problems.
 */
using PeltaLin;
using PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales
{
    public class BarcodeScaleValidateResult
    {
        /// <summary>
        /// Deduplicated user-facing texts; their count alone decides success.
        /// </summary>
        public List<string> Messages { get; private set; }

        /// <summary>
        /// Detailed texts kept in insertion order without deduplication, so repeated identical log
        /// lines are all retained.
        /// </summary>
        public List<string> LogMessages { get; private set; }

        public bool IsSuccess
        {
            get { return Messages.Count == 0; }
        }

        public BarcodeScaleValidateResult()
        {
            Messages = new List<string>();
            LogMessages = new List<string>();
        }

        public void AddMessage(string message, string logMessage)
        {
            // Empty user text is skipped while its log text may still be stored, so a log-only
            // entry leaves IsSuccess true.
            if (!string.IsNullOrEmpty(message) && !Messages.Contains(message))
                Messages.Add(message);
            if (!string.IsNullOrEmpty(logMessage))
                LogMessages.Add(logMessage);
        }

        public string BuildMessage()
        {
            if (IsSuccess)
                return string.Empty;

            // With 12 messages the output is a header giving 12, the first 10 messages, then a
            // trailer pointing to the log.
            int maxMessageCount = 10;
            // A single problem is returned bare, without the header.
            if (Messages.Count == 1)
                return Messages[0];

            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Format("商品资料不符合条码秤要求，共{0}类问题：".Localize(), Messages.Count));
            foreach (var message in Messages.Take(maxMessageCount))
                sb.AppendLine(message);
            if (Messages.Count > maxMessageCount)
                sb.AppendLine("其余问题请查看日志。".Localize());

            return sb.ToString();
        }

        public string BuildLogMessage()
        {
            // Falls back to the user messages when no log detail was supplied.
            if (LogMessages.Count == 0)
                return string.Join(Environment.NewLine, Messages.ToArray());
            return string.Join(Environment.NewLine, LogMessages.ToArray());
        }
    }

    public static class BarcodeScaleDownloadValidator
    {
        public static BarcodeScaleValidateResult ValidateBeforeDownload(ScaleDeviceSetting device, IEnumerable<ProductForBarcodeScaleDto> products)
        {
            // A null device falls through to the default case, so only the duplicate check
            // applies.
            var manufacturers = device == null
                ? BarcodeScaleDeviceManufacturers.None
                : device.DeviceManufacturers;
            var result = new BarcodeScaleValidateResult();
            var productList = (products == null ? null : products.ToList()) ?? new List<ProductForBarcodeScaleDto>();

            // An empty or null list returns early, so the duplicate check and brand rules never
            // run for it.
            if (productList.Count == 0)
            {
                result.AddMessage("没有可下发的商品。".Localize(), "没有可下发的商品。");
                return result;
            }

            // Running this before the brand rules places duplicate messages first in the output.
            ValidateDuplicatePlu(result, manufacturers, productList);

            switch (manufacturers)
            {
                case BarcodeScaleDeviceManufacturers.Aclas:
                    // Prices above 999.99 are rejected here, for example 1000.00.
                    AddProductMessages(result, productList.Where(o => o.sellPrice > 999.99m), "商品售价不能超过999.99，请调整售价。",  "顶尖售价超出设备范围");
                    break;
                case BarcodeScaleDeviceManufacturers.RongTa:
                    // TryParse fails for null, non-numeric codes and values beyond the Int32
                    // range, such as "9999999999".
                    AddProductMessages(result, productList.Where(o => !int.TryParse(o.PluCode, out var pluCode)), "商品PLU码必须为数字，请调整PLU码。", "容大PLU码非数字");
                    // A barcode shorter than 2 characters is reported as lacking a numeric prefix,
                    // and Length throws on a null barcode, so this rule assumes every barcode is
                    // non-null.
                    AddProductMessages(result, productList.Where(o => o.barcode.Length == 5 || o.barcode.Length < 2 || !int.TryParse(o.barcode.Substring(0, 2), out var barcodePrefix)), "商品条码不能为5位，且前2位必须为数字，请调整。", "容大5位条码或条码前2位非数字");
                    break;
                case BarcodeScaleDeviceManufacturers.DaHua:
                    // Math.Round on decimal rounds half to even, so 9999.99 gives 999999 and
                    // passes, while 9999.995 gives 1000000 and fails.
                    AddProductMessages(result, productList.Where(o => Math.Round(o.sellPrice * 100) > 999999), "商品售价不能超过9999.99，请调整售价。", "大华售价超出设备字段长度");
                    break;
                case BarcodeScaleDeviceManufacturers.SiGang:
                    // A null barcode throws here, as in the barcode rule above.
                    AddProductMessages(result, productList.Where(o => o.barcode.Length < 7), "商品条码不足7位，请调整商品条码。", "寺冈条码长度不足");
                    break;
                case BarcodeScaleDeviceManufacturers.MTScale:
                case BarcodeScaleDeviceManufacturers.None:
                default:
                    break;
            }

            return result;
        }

        public static BarcodeScaleValidateResult ValidateBeforeSaveSetting(BarcodeScaleDeviceManufacturers manufacturers, IEnumerable<ProductForBarcodeScaleDto> products)
        {
            var result = new BarcodeScaleValidateResult();
            var productList = (products == null ? null : products.ToList()) ?? new List<ProductForBarcodeScaleDto>();
            // Only duplicates are checked, and an empty list yields a successful result, unlike
            // the download check.
            ValidateDuplicatePlu(result, manufacturers, productList);
            return result;
        }

        private static void ValidateDuplicatePlu(BarcodeScaleValidateResult result, BarcodeScaleDeviceManufacturers manufacturers, List<ProductForBarcodeScaleDto> products)
        {
            Func<ProductForBarcodeScaleDto, string> keySelector;
            string duplicatePluMessage;
            if (manufacturers == BarcodeScaleDeviceManufacturers.DaHua)
            {
                // Only the last four PLU digits are compared for this brand, with leading zeros
                // ignored. "12" pads to "0012", and "51234" and "01234" both give "1234", so those
                // two count as duplicates.
                keySelector = o =>
                {
                    var pluCode = o.PluCode ?? string.Empty;
                    if (pluCode.Length < 4)
                        pluCode = pluCode.PadLeft(4, '0');
                    if (pluCode.Length > 4)
                        pluCode = pluCode.Substring(pluCode.Length - 4, 4);
                    return pluCode.TrimStart('0');
                };
                duplicatePluMessage = "PLU码后4位重复，请调整PLU码。";
            }
            else
            {
                // Leading zeros are ignored, so "007" and "7" collide, and null, "" and "000" all
                // map to the empty key and are grouped together.
                keySelector = o => (o.PluCode ?? string.Empty).TrimStart('0');
                duplicatePluMessage = "PLU码重复，请调整PLU码。";
            }

            // GroupBy keeps first-occurrence order, so messages follow the order of the products.
            var duplicateGroups = products.GroupBy(keySelector)
                                          .Where(o => o.Count() > 1)
                                          .ToList();

            foreach (var group in duplicateGroups)
            {
                var duplicateProducts = group.ToList();
                // The original PLU codes are listed, not the normalized keys, so the user sees
                // why, for example, "007" and "7" clashed.
                var pluCodes = string.Join("、", duplicateProducts.Select(o => o.PluCode).ToArray());
                result.AddMessage(string.Format("{0} PLU：{1}，{2}{3}", duplicatePluMessage.Localize(), pluCodes, "商品：".Localize(), BuildProductNames(duplicateProducts)), string.Format("{0} PLU码：{1}，商品：{2}", duplicatePluMessage, pluCodes, BuildProductDetail(duplicateProducts)));
            }
        }

        private static void AddProductMessages(BarcodeScaleValidateResult result, IEnumerable<ProductForBarcodeScaleDto> products, string message, string reason)
        {
            // Materializing here evaluates the caller's lazy filter, which is where a null barcode
            // would throw.
            var productList = products.ToList();
            if (productList.Count == 0)
                return;
            // All offending products of one rule share a single message.
            result.AddMessage(message.Localize() + " " + "商品：".Localize() + BuildProductNames(productList), reason + "，商品：" + BuildProductDetail(productList));
        }

        private static string BuildProductNames(List<ProductForBarcodeScaleDto> products)
        {
            // Names only the first five products and appends a suffix when there are more, while
            // the log detail lists them all.
            return string.Join("、", products.Take(5).Select(o => o.name).ToArray()) + (products.Count > 5 ? "等".Localize() : string.Empty);
        }

        private static string BuildProductDetail(List<ProductForBarcodeScaleDto> products)
        {
            // The "0.##" format drops trailing zeros, so 12.50 prints as 12.5 and 3.00 as 3.
            return string.Join("；", products.Select(o => string.Format("{0}(条码:{1},PLU:{2},售价:{3})", o.name, o.barcode, o.PluCode, o.sellPrice.ToString("0.##"))).ToArray());
        }
    }
}
