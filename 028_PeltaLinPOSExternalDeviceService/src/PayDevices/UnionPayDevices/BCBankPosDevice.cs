/*
 * Adapts a payment terminal reached through the native CreditTrans function. CallDevice picks an
 * application type from the request, packs the request into a fixed-width, space-padded text
 * record, calls the native function under a process-wide lock, and parses the fixed-width reply
 * into a PayDeviceResult. There are two record layouts: 169 characters for scan types 005 and 007,
 * and 153 characters for the rest. Both share the first 39 characters: terminal number, teller
 * number, transaction flag, 12-digit amount in cents and application type. CreateRequestByResult
 * and FillOriginalTransactionInfo turn a stored result back into a refund or cancel request that
 * goes through the same packing.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework;

namespace PeltaLin.POSExternalDeviceServiceFramework.PayDevices.UnionPayDevices
{
    /// <summary>
    /// BC银联设备适配。
    /// 该设备通过 C:\bc\bankpos.dll 的 CreditTrans 方法提供同步调用接口。
    /// </summary>
    public class BCBankPosDevice : IPayDevice, IPayDeviceRequestFactory
    {
        /// <summary>
        /// BC设备标识。
        /// </summary>
        public const string DeviceType = "BC";

        private const string SdkDirectory = @"C:\bc";
        /// <summary>
        /// The DllImport below and IsExist both use this absolute path. CallDevice checks IsExist
        /// first, so a missing library normally becomes a failed result with a message rather than
        /// a load exception.
        /// </summary>
        private const string ComponentPath = SdkDirectory + @"\bankpos.dll";

        /// <summary>
        /// POS打印内容临时文件。
        /// </summary>
        public const string PrintFilePath = SdkDirectory + @"\toprint.txt";

        /// <summary>
        /// 交易类型：银行卡交易。
        /// </summary>
        public const string CardAppType = "001";

        /// <summary>
        /// 交易类型：扫码交易。
        /// </summary>
        public const string O2OAppType = "005";

        /// <summary>
        /// 交易类型：银联二维码交易。
        /// </summary>
        public const string UnionPayQRAppType = "007";

        /// <summary>
        /// 交易类型：数字人民币交易。
        /// </summary>
        public const string DigitalRMBAppType = "008";

        /// <summary>
        /// The application type sits right after the 12-character amount that starts at 21. The
        /// three-character codes leave the last three characters of this six-wide slot as spaces.
        /// </summary>
        private const int AppTypeOffset = 33;
        private const int AppTypeLength = 6;

        /// <summary>
        /// The card layout ends with the 40-character merchant trade number at 113 (113+40=153).
        /// The scan layout ends with it at 129 (129+40=169).
        /// </summary>
        private const int CardRequestLength = 153;
        private const int ScanRequestLength = 169;
        /// <summary>
        /// Capacity handed to the native call for its output; the reply described by
        /// ResponseFieldLengths totals 193 characters.
        /// </summary>
        private const int ResponseBufferLength = 1024;

        /// <summary>
        /// Static, so it serializes every CreditTrans call across all instances in the process; a
        /// second caller waits until the first transaction returns.
        /// </summary>
        private static readonly object SdkInvokeSyncRoot = new object();

        /// <summary>
        /// Widths of consecutive reply fields, in the order Analyze reads them: return code, card
        /// number, transaction type, amount in cents, bank number, payment mode, invoice,
        /// authorization, certificate number, batch, 14-character date-time, reference number,
        /// three 12-character fields that are skipped, merchant number, terminal number and
        /// merchant trade number.
        /// </summary>
        private static readonly int[] ResponseFieldLengths = new int[] { 2, 19, 1, 12, 4, 6, 6, 6, 6, 6, 14, 12, 12, 12, 12, 15, 8, 40 };

        /// <summary>
        /// Takes the packed request as an ANSI string and writes the reply into the caller's
        /// StringBuilder. Its integer return is only logged; success is judged from the reply's
        /// return code.
        /// </summary>
        [DllImport(ComponentPath, CharSet = CharSet.Ansi)]
        private static extern int CreditTrans(string strin, StringBuilder strout);

        /// <summary>
        /// Mirrors IsExist, so every read checks the file system again.
        /// </summary>
        public bool Enable
        {
            get { return IsExist; }
        }

        /// <summary>
        /// BC银联设备SDK是否存在。
        /// </summary>
        public static bool IsExist
        {
            get { return File.Exists(ComponentPath); }
        }

        /// <summary>
        /// Returns true only when the parsed return code is "00" or "OK" in any case. On every
        /// other path, including a missing SDK, a null request or any exception, result is still
        /// set to a PayDeviceResult carrying a message, and false is returned.
        /// </summary>
        public bool CallDevice(PayDeviceRequest request, out PayDeviceResult result)
        {
            result = null;

            if (!IsExist)
            {
                result = CreateEmptyResult("未检测到BC(bankpos)设备，请检查 C:\\bc 下的设备SDK！".Localize());
                LoggerFactory.GetLogger().WarnFormat("[BC设备] 未检测到SDK，componentPath={0}", ComponentPath);
                return false;
            }

            if (request == null)
            {
                result = CreateEmptyResult("交易请求为空！".Localize());
                return false;
            }

            try
            {
                // The application type is chosen first because it decides the record layout and
                // whether Analyze replaces the reference number.
                string appType = GetAppType(request);
                string command = BuildRequestCommand(request, appType);

                LoggerFactory.GetLogger().InfoFormat(
                        "[BC设备] CallDevice调用前, deviceExist={0}, transactionType={1}, entry={2}, amount={3}, command={4}",
                        IsExist, request.TransactionType, request.Entry, request.Amount, BuildCommandSummary(command));

                StringBuilder sbout;
                int invokeResult;
                // Only the native call is inside the lock; packing and parsing run concurrently. A
                // fresh builder per call keeps replies from mixing.
                lock (SdkInvokeSyncRoot)
                {
                    sbout = new StringBuilder(ResponseBufferLength);
                    invokeResult = CreditTrans(command, sbout);
                }
                // The reply is parsed whatever invokeResult was.
                result = Analyze(sbout.ToString(), appType);

                LoggerFactory.GetLogger().InfoFormat(
                        "[BC设备] CallDevice调用后, invokeResult={0}, command={1}, result={2}",
                        invokeResult, BuildCommandSummary(command), BuildResultSummary(result));
                return IsSuccess(result.RetCode);
            }
            catch (BadImageFormatException ex)
            {
                result = CreateEmptyResult("BC(bankpos)设备SDK加载失败，请确认使用32位版本的SDK！".Localize() + ex.Message);
                LoggerFactory.GetLogger().Error("BC(bankpos)设备SDK加载失败：", ex);
            }
            catch (DllNotFoundException ex)
            {
                result = CreateEmptyResult("BC(bankpos)设备SDK加载失败，请检查 C:\\bc\\bankpos.dll 是否存在！".Localize() + ex.Message);
                LoggerFactory.GetLogger().Error("BC(bankpos)设备SDK加载失败：", ex);
            }
            catch (Exception ex)
            {
                result = CreateEmptyResult("BC(bankpos)设备交易异常：".Localize() + ex.Message);
                LoggerFactory.GetLogger().Error("BC(bankpos)设备交易异常：", ex);
            }

            return false;
        }

        /// <summary>
        /// 将POS通用付款模式转换为BC设备交易入口。
        /// </summary>
        public static PayDeviceEntryType GetEntryByPayMode(string payMode)
        {
            string mode = (payMode ?? string.Empty).Trim().ToUpper();
            switch (mode)
            {
                case "CARD":
                case "BANK_CARD":
                case CardAppType:
                    return PayDeviceEntryType.BCCard;
                case "UNIONPAY_QR":
                case "UNIONPAYQR":
                case "UNIONPAY_QRCODE":
                case UnionPayQRAppType:
                    return PayDeviceEntryType.BCUnionPayQRCode;
                case "DIGITAL_RMB":
                case "DIGITALRMB":
                case "DCEP":
                case DigitalRMBAppType:
                    return PayDeviceEntryType.BCDigitalRMB;
                case "POS_SCAN_CLIENT":
                case "SCAN":
                case "SCAN_CODE":
                case "SCANPAY":
                case O2OAppType:
                    return PayDeviceEntryType.BCO2O;
                default:
                    if (mode.Length > 0)
                    {
                        LoggerFactory.GetLogger().WarnFormat("[BC设备] 未知的付款模式：{0}，已按银行卡刷卡处理！", payMode);
                    }
                    return PayDeviceEntryType.BCCard;
            }
        }

        /// <summary>
        /// Also true for blank or unknown modes, since those default to card.
        /// </summary>
        public static bool IsCardPayMode(string payMode)
        {
            return GetEntryByPayMode(payMode) == PayDeviceEntryType.BCCard;
        }

        /// <summary>
        /// Writes fields at fixed offsets into a space-filled buffer. Longer values are cut and
        /// shorter ones are left-aligned with trailing spaces. Example: amount 12.34 with app type
        /// 005 gives "000000001234" at 21–32 and "005   " at 33–38.
        /// </summary>
        private static string BuildRequestCommand(PayDeviceRequest request, string appType)
        {
            // Only 005 and 007 use the longer scan layout; digital RMB 008 is packed like a card
            // request.
            bool followActLayout = IsScanLayout(appType);
            char[] buffer = CreateBuffer(followActLayout ? ScanRequestLength : CardRequestLength);

            WriteField(buffer, 0, 10, ResolvePosNo(request));
            WriteField(buffer, 10, 10, ResolveOperId(request));
            WriteField(buffer, 20, 1, GetTransactionFlag(request.TransactionType));
            WriteField(buffer, 21, 12, BuildAmount(request.Amount));
            WriteField(buffer, AppTypeOffset, AppTypeLength, appType);

            string oldDateTime;
            string oldMonthDay;
            string oldTime;
            // The old date is split once: the card layout uses the 14-digit form, the scan layout
            // uses the month-day and time parts.
            GetOldTransactionDate(request.OldDate, out oldDateTime, out oldMonthDay, out oldTime);

            if (followActLayout)
            {
                WriteField(buffer, 39, 6, request.InvoiceNumber);
                // In this layout the trace number sits at 45, where the card layout puts the
                // authorization number. Characters 57–66 are never written and stay spaces.
                WriteField(buffer, 45, 6, request.OldTraceNo);
                WriteField(buffer, 51, 6, request.BatchNumber);
                WriteField(buffer, 67, 4, oldMonthDay);
                WriteField(buffer, 71, 6, oldTime);
                WriteField(buffer, 77, 12, request.OldRefNo);
                // Either the scanned code or the original order number, depending on the
                // transaction type.
                WriteField(buffer, 89, 40, GetScanCodeOrOrderNo(request));
                WriteField(buffer, 129, 40, request.MerchantTradeNumber);
            }
            else
            {
                WriteField(buffer, 39, 6, request.InvoiceNumber);
                // Card layout: authorization at 45, then trace at 51.
                WriteField(buffer, 45, 6, request.AuthorizationNumber);
                WriteField(buffer, 51, 6, request.OldTraceNo);
                WriteField(buffer, 57, 14, oldDateTime);
                WriteField(buffer, 71, 12, request.OldRefNo);
                // Only 30 characters of the scanned code fit here, against 40 in the scan layout.
                WriteField(buffer, 83, 30, request.QRCCode);
                WriteField(buffer, 113, 40, request.MerchantTradeNumber);
            }

            return new string(buffer);
        }

        /// <summary>
        /// Precedence: an explicit BC entry wins. Next comes a pay code that, once trimmed, is
        /// exactly one of the four codes. Then 005 if a scanned code is present. Otherwise the
        /// request is card 001.
        /// </summary>
        private static string GetAppType(PayDeviceRequest request)
        {
            switch (request.Entry)
            {
                case PayDeviceEntryType.BCCard:
                    return CardAppType;
                case PayDeviceEntryType.BCO2O:
                    return O2OAppType;
                case PayDeviceEntryType.BCUnionPayQRCode:
                    return UnionPayQRAppType;
                case PayDeviceEntryType.BCDigitalRMB:
                    return DigitalRMBAppType;
            }

            string payCode = (request.PayCode ?? string.Empty).Trim();
            if (IsSupportedAppType(payCode))
            {
                return payCode;
            }

            if (!string.IsNullOrWhiteSpace(request.QRCCode))
            {
                return O2OAppType;
            }

            return CardAppType;
        }

        private static bool IsSupportedAppType(string appType)
        {
            return appType == CardAppType
                   || appType == O2OAppType
                   || appType == UnionPayQRAppType
                   || appType == DigitalRMBAppType;
        }

        /// <summary>
        /// Used both for choosing the request layout and for Analyze's reference-number
        /// replacement.
        /// </summary>
        private static bool IsScanLayout(string appType)
        {
            return appType == O2OAppType || appType == UnionPayQRAppType;
        }

        /// <summary>
        /// A sale carries the scanned code. Any other type carries the merchant trade number when
        /// present and falls back to the scanned code. In a scan-layout refund the trade number can
        /// therefore appear both here and at 129.
        /// </summary>
        private static string GetScanCodeOrOrderNo(PayDeviceRequest request)
        {
            if (request.TransactionType == TransactionType.Consumption)
            {
                return request.QRCCode;
            }

            if (!string.IsNullOrWhiteSpace(request.MerchantTradeNumber))
            {
                return request.MerchantTradeNumber;
            }

            return request.QRCCode;
        }

        /// <summary>
        /// One-character flag written at offset 20; RePrintStatements and any unlisted type both
        /// send "0".
        /// </summary>
        private static string GetTransactionFlag(TransactionType transactionType)
        {
            switch (transactionType)
            {
                case TransactionType.Consumption:
                    return "C";
                case TransactionType.Cancel:
                    return "D";
                case TransactionType.Refund:
                    return "R";
                case TransactionType.RePrint:
                    return "P";
                case TransactionType.CheckBalance:
                    return "I";
                case TransactionType.SignIn:
                    return "N";
                case TransactionType.Settlement:
                    return "S";
                case TransactionType.RePrintStatements:
                    return "0";
                default:
                    return "0";
            }
        }

        /// <summary>
        /// The sign is dropped, so a negative amount sends the same digits as a positive one.
        /// Example: 12.345 becomes 1234.5, which rounds away from zero to 1235 and is sent as
        /// "000000001235". More than 12 digits (above 9,999,999,999.99) throws, which CallDevice
        /// turns into a failed result.
        /// </summary>
        private static string BuildAmount(decimal amount)
        {
            decimal cents = decimal.Round(Math.Abs(amount) * 100, MidpointRounding.AwayFromZero);
            string amountText = cents.ToString("0", CultureInfo.InvariantCulture);
            if (amountText.Length > 12)
            {
                throw new ArgumentException(string.Format("交易金额超过BC(bankpos)设备支持的最大金额：{0}", amount));
            }

            return amountText.PadLeft(12, '0');
        }

        /// <summary>
        /// Every non-digit is stripped first, so separators in yyyy-MM-dd HH:mm:ss input vanish and
        /// 14 digits remain. Of these, digits 4–7 give month-day and 8–13 give time. Lengths 5, 7,
        /// 9, 11 and 13 leave all three outputs empty.
        /// </summary>
        private static void GetOldTransactionDate(string oldDate, out string dateTime, out string monthDay, out string time)
        {
            dateTime = string.Empty;
            monthDay = string.Empty;
            time = string.Empty;

            string text = (oldDate ?? string.Empty).Trim();
            if (text.Length == 0)
            {
                return;
            }

            StringBuilder digits = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                if (char.IsDigit(c))
                {
                    digits.Append(c);
                }
            }

            string normalized = digits.ToString();
            if (normalized.Length >= 14)
            {
                dateTime = normalized.Substring(0, 14);
                monthDay = normalized.Substring(4, 4);
                time = normalized.Substring(8, 6);
            }
            else if (normalized.Length == 12)
            {
                // Twelve digits are read as yyyyMMddHHmm, and seconds are padded with "00".
                dateTime = normalized + "00";
                monthDay = normalized.Substring(4, 4);
                time = normalized.Substring(8, 4) + "00";
            }
            else if (normalized.Length == 10)
            {
                // Ten digits are read as MMddHHmmss, with the year taken from the current clock.
                monthDay = normalized.Substring(0, 4);
                time = normalized.Substring(4, 6);
                dateTime = DateTime.Now.ToString("yyyy") + normalized;
            }
            else if (normalized.Length == 8)
            {
                // Eight digits are read as yyyyMMdd; time stays empty and the 14-digit form uses
                // midnight.
                monthDay = normalized.Substring(4, 4);
                dateTime = normalized + "000000";
            }
            else if (normalized.Length == 6)
            {
                // Six digits are read as HHmmss, dated today.
                time = normalized;
                dateTime = DateTime.Now.ToString("yyyyMMdd") + normalized;
            }
            else if (normalized.Length == 4)
            {
                // Four digits are read as MMdd in the current year at midnight.
                monthDay = normalized;
                dateTime = DateTime.Now.ToString("yyyy") + normalized + "000000";
            }
        }

        /// <summary>
        /// The terminal number comes from the pos_no file in the SDK directory, read again on every
        /// request.
        /// </summary>
        private static string ResolvePosNo(PayDeviceRequest request)
        {
            string posNo = ReadSdkTextFile("pos_no");
            return posNo;
        }

        private static string ResolveOperId(PayDeviceRequest request)
        {
            string operId = ReadSdkTextFile("teller_no");
            return operId;
        }

        /// <summary>
        /// A missing file and any read error (logged) both return an empty string, so that slot is
        /// sent as spaces. Content is read with Encoding.Default and trimmed.
        /// </summary>
        private static string ReadSdkTextFile(string fileName)
        {
            try
            {
                string path = Path.Combine(SdkDirectory, fileName);
                if (!File.Exists(path))
                {
                    return string.Empty;
                }

                return File.ReadAllText(path, Encoding.Default).Trim();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Error("[BC设备] 读取SDK参数文件出错：" + ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Spaces rather than NULs, so every slot WriteField leaves short or untouched is
        /// blank-padded as the fixed layout needs.
        /// </summary>
        private static char[] CreateBuffer(int length)
        {
            char[] buffer = new char[length];
            for (int i = 0; i < length; i++)
            {
                buffer[i] = ' ';
            }
            return buffer;
        }

        /// <summary>
        /// Null becomes empty and the value is trimmed before being cut to length, so a
        /// 45-character trade number keeps its first 40. Nothing past offset+length is touched; the
        /// caller must keep that range inside the buffer.
        /// </summary>
        private static void WriteField(char[] buffer, int offset, int length, string value)
        {
            string text = (value ?? string.Empty).Trim();
            if (text.Length > length)
            {
                text = text.Substring(0, length);
            }

            for (int i = 0; i < text.Length; i++)
            {
                buffer[offset + i] = text[i];
            }
        }

        /// <summary>
        /// Reads the fields in turn with a cursor. A short reply leaves the trailing fields empty
        /// instead of throwing. An empty reply gives an empty RetCode and a no-answer message. A
        /// parse exception keeps the fields already set and replaces Message.
        /// </summary>
        private static PayDeviceResult Analyze(string response, string appType)
        {
            PayDeviceResult result = new PayDeviceResult
            {
                CreateDate = DateTime.Now,
                OrderUId = string.Empty
            };

            if (string.IsNullOrEmpty(response))
            {
                result.RetCode = string.Empty;
                result.Message = "设备无应答，请检查BC(bankpos)设备是否正常！".Localize();
                return result;
            }

            try
            {
                int position = 0;
                string retCode = ReadField(response, ref position, ResponseFieldLengths[0]);
                result.RetCode = retCode;
                result.BankCard = ReadField(response, ref position, ResponseFieldLengths[1]);
                result.TranType = ReadField(response, ref position, ResponseFieldLengths[2]);
                // Stored as yuan text, which FillOriginalTransactionInfo can parse back for a
                // refund.
                result.Amount = ConvertAmountToYuan(ReadField(response, ref position, ResponseFieldLengths[3]));
                result.BankNO = ReadField(response, ref position, ResponseFieldLengths[4]);
                result.PaymentMode = ReadField(response, ref position, ResponseFieldLengths[5]);
                result.InvoiceNumber = ReadField(response, ref position, ResponseFieldLengths[6]);
                result.AuthorizationNumber = ReadField(response, ref position, ResponseFieldLengths[7]);
                result.CertificateNumber = ReadField(response, ref position, ResponseFieldLengths[8]);
                result.BatchNumber = ReadField(response, ref position, ResponseFieldLengths[9]);

                string dateTime = ReadField(response, ref position, ResponseFieldLengths[10]);
                SetTradingDateTime(result, dateTime);

                result.TradingRefNumber = ReadField(response, ref position, ResponseFieldLengths[11]);

                // Skips the three unused 12-character fields: the cursor moves from 94 to the
                // merchant number at 130.
                int merchantPosition = position
                    + ResponseFieldLengths[12]
                    + ResponseFieldLengths[13]
                    + ResponseFieldLengths[14];
                result.MerchantNumber = ReadField(response, ref merchantPosition, ResponseFieldLengths[15]);

                position = merchantPosition;
                result.TerminalNumber = ReadField(response, ref position, ResponseFieldLengths[16]);
                result.MerchantTradeNumber = ReadField(response, ref position, ResponseFieldLengths[17]);
                result.TransTicketNo = result.MerchantTradeNumber;

                // For scan types a non-empty trade number replaces the reference number, so a
                // refund built from this result sends it as OldRefNo.
                if (IsScanLayout(appType) && result.MerchantTradeNumber.Length > 0)
                {
                    result.TradingRefNumber = result.MerchantTradeNumber;
                }

                // Message is filled only on failure.
                if (!IsSuccess(retCode))
                {
                    result.Message = GetResultMessage(retCode);
                }
            }
            catch (Exception ex)
            {
                result.Message = "BC(bankpos)设备返回数据解析失败！".Localize();
                LoggerFactory.GetLogger().Error("BC(bankpos)设备返回数据解析失败：" + ex.Message + "\r\n数据：" + response);
            }

            return result;
        }

        /// <summary>
        /// Advances by the full length even when the reply is shorter, so later reads past the end
        /// return empty. Example: with a 50-character reply, a read at 44 for 6 returns 6
        /// characters, and the next read at 50 returns empty.
        /// </summary>
        private static string ReadField(string response, ref int position, int length)
        {
            string value = string.Empty;
            if (position < response.Length)
            {
                int available = Math.Min(length, response.Length - position);
                value = response.Substring(position, available).Trim();
            }

            position += length;
            return value;
        }

        /// <summary>
        /// Example: "000000001235" parses to 1235, and times 0.01m that is "12.35". Text that fails
        /// to parse, including empty text, is returned unchanged.
        /// </summary>
        private static string ConvertAmountToYuan(string amount)
        {
            decimal value;
            if (decimal.TryParse(amount, out value))
            {
                return (value * 0.01m).ToString(CultureInfo.InvariantCulture);
            }
            return amount;
        }

        /// <summary>
        /// Fourteen or more characters give yyyyMMdd and HHmmss; 8–13 give only the date; shorter
        /// values are ignored.
        /// </summary>
        private static void SetTradingDateTime(PayDeviceResult payDeviceResult, string dateTime)
        {
            if (string.IsNullOrEmpty(dateTime))
            {
                return;
            }

            if (dateTime.Length >= 14)
            {
                payDeviceResult.TradingDate = dateTime.Substring(0, 8);
                payDeviceResult.TradingTime = dateTime.Substring(8, 6);
            }
            else if (dateTime.Length >= 8)
            {
                payDeviceResult.TradingDate = dateTime.Substring(0, 8);
            }
        }

        /// <summary>
        /// Accepts "00" or "OK" in any case, after trimming.
        /// </summary>
        private static bool IsSuccess(string retCode)
        {
            string code = (retCode ?? string.Empty).Trim();
            return code == "00" || string.Equals(code, "OK", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Maps known codes to fixed localized texts. An unlisted non-empty code gets a generic
        /// failure text showing the code, and an empty code gets a plain failure text.
        /// </summary>
        private static string GetResultMessage(string retCode)
        {
            string code = (retCode ?? string.Empty).Trim();
            string message;
            switch (code)
            {
                case "01":
                case "02":
                case "05":
                case "06":
                case "39":
                case "40":
                case "42":
                case "44":
                case "56":
                case "57":
                case "59":
                case "60":
                case "62":
                case "63":
                case "64":
                case "93":
                    message = "交易失败，请联系发卡行".Localize();
                    break;
                case "04":
                case "07":
                case "33":
                case "34":
                case "35":
                case "37":
                case "41":
                case "43":
                case "67":
                    message = "没收卡，请联系收单行".Localize();
                    break;
                case "09":
                case "13":
                case "14":
                case "19":
                case "99":
                case "A0":
                    message = "交易失败，请重试".Localize();
                    break;
                case "12":
                    message = "交易失败，请重试".Localize();
                    break;
                case "15":
                case "31":
                    message = "此卡不能受理".Localize();
                    break;
                case "22":
                    message = "操作有误，请重试".Localize();
                    break;
                case "36":
                    message = "此卡有误，请换卡重试".Localize();
                    break;
                case "38":
                case "75":
                    message = "密码错误次数超限".Localize();
                    break;
                case "51":
                    message = "余额不足，请查询".Localize();
                    break;
                case "52":
                case "53":
                case "54":
                    message = "交易失败，请联系发卡行".Localize();
                    break;
                case "55":
                    message = "密码错，请重试".Localize();
                    break;
                case "58":
                case "97":
                    message = "终端无效，请联系收单行或银联".Localize();
                    break;
                case "61":
                case "65":
                    message = "交易金额超限".Localize();
                    break;
                case "68":
                case "98":
                    message = "交易超时，请重试".Localize();
                    break;
                case "77":
                    message = "请向网络中心签到".Localize();
                    break;
                case "90":
                case "91":
                case "92":
                case "94":
                case "95":
                case "96":
                    message = "交易失败，请稍后重试".Localize();
                    break;
                case "EP":
                    message = "交易正在处理中，请稍后重试".Localize();
                    break;
                case "ER":
                    message = "交易失败，设备返回错误".Localize();
                    break;
                case "ES":
                    message = "当前设备不支持该交易".Localize();
                    break;
                case "EA":
                    message = "交易参数错误，请检查设备配置".Localize();
                    break;
                case "IN":
                    message = "交易参数错误，请检查设备配置".Localize();
                    break;
                case "ST":
                    message = "交易状态异常，请重新签到".Localize();
                    break;
                default:
                    message = string.Empty;
                    break;
            }

            if (message.Length == 0 && code.Length > 0)
            {
                message = string.Format("交易失败，应答码：{0}".Localize(), code);
            }

            if (message.Length == 0)
            {
                message = "交易失败".Localize();
            }

            return message;
        }

        /// <summary>
        /// The empty RetCode keeps IsSuccess false for these results.
        /// </summary>
        private static PayDeviceResult CreateEmptyResult(string message)
        {
            return new PayDeviceResult
            {
                RetCode = string.Empty,
                Message = message,
                CreateDate = DateTime.Now
            };
        }

        /// <summary>
        /// Logs only the shared header slots 0–38, so scanned codes and trade numbers at later
        /// offsets are not written to the log.
        /// </summary>
        private static string BuildCommandSummary(string command)
        {
            command = command ?? string.Empty;
            return string.Format("len={0}, posNo='{1}', tellerNo='{2}', tranType='{3}', amount='{4}', payType='{5}'",
                    command.Length,
                    SubstringSafe(command, 0, 10),
                    SubstringSafe(command, 10, 10),
                    SubstringSafe(command, 20, 1),
                    SubstringSafe(command, 21, 12),
                    SubstringSafe(command, AppTypeOffset, AppTypeLength));
        }

        private static string BuildResultSummary(PayDeviceResult result)
        {
            if (result == null)
            {
                return string.Empty;
            }

            return string.Format(
                    "retCode={0}, tranType={1}, amount={2}, payType={3}, invoiceNo={4}, traceNo={5}, batchNo={6}, refNo={7}, message={8}",
                    result.RetCode ?? string.Empty,
                    result.TranType ?? string.Empty,
                    result.Amount ?? string.Empty,
                    result.PaymentMode ?? string.Empty,
                    result.InvoiceNumber ?? string.Empty,
                    result.CertificateNumber ?? string.Empty,
                    result.BatchNumber ?? string.Empty,
                    result.TradingRefNumber ?? string.Empty,
                    result.Message ?? string.Empty);
        }

        /// <summary>
        /// Clips instead of throwing when the range runs past the end; a null or too-short value
        /// gives empty.
        /// </summary>
        private static string SubstringSafe(string value, int startIndex, int length)
        {
            value = value ?? string.Empty;
            if (startIndex >= value.Length)
            {
                return string.Empty;
            }

            if (startIndex + length > value.Length)
            {
                length = value.Length - startIndex;
            }
            return value.Substring(startIndex, length).Trim();
        }

        /// <summary>
        /// Both factory methods delegate to CreateRequestByResult and differ only in transaction
        /// type.
        /// </summary>
        PayDeviceRequest IPayDeviceRequestFactory.CreateRefundRequest(PayDeviceResult payDeviceResult)
        {
            return CreateRequestByResult(TransactionType.Refund, payDeviceResult);
        }

        PayDeviceRequest IPayDeviceRequestFactory.CreateCancelRequest(PayDeviceResult payDeviceResult)
        {
            return CreateRequestByResult(TransactionType.Cancel, payDeviceResult);
        }

        /// <summary>
        /// Returns null for a null result. PosId and OperId come from system settings, though
        /// BuildRequestCommand reads those slots from the SDK files. Entry comes from the stored
        /// payment-mode field, so only a trimmed 005, 007 or 008 gives a non-card entry.
        /// </summary>
        public static PayDeviceRequest CreateRequestByResult(TransactionType transactionType, PayDeviceResult payDeviceResult)
        {
            if (payDeviceResult == null)
                return null;

            ISystemSettingRepository systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            PayDeviceRequest request = new PayDeviceRequest
            {
                PosId = systemSettingRepository.GetValue(SystemSettingKey.PayDeviceConfigPosNoKey, ""),
                OperId = systemSettingRepository.GetValue(SystemSettingKey.PayDeviceConfigRCodeSwitchKey, ""),
                TransactionType = transactionType,
                Entry = GetEntryByAppType(payDeviceResult.PaymentMode),
                PayCode = payDeviceResult.PaymentMode,
                TicketUId = payDeviceResult.OrderUId
            };

            FillOriginalTransactionInfo(request, payDeviceResult);
            return request;
        }

        /// <summary>
        /// Acts only on Refund and Cancel. The stored yuan amount is used only when the request's
        /// amount is zero or negative, so a positive amount already set is kept. The certificate
        /// number becomes OldTraceNo and the reference number becomes OldRefNo.
        /// </summary>
        public static void FillOriginalTransactionInfo(PayDeviceRequest request, PayDeviceResult payDeviceResult)
        {
            if (request == null || payDeviceResult == null)
                return;

            if (request.TransactionType != TransactionType.Refund
                && request.TransactionType != TransactionType.Cancel)
                return;

            decimal amount;
            if (request.Amount <= 0 && decimal.TryParse(payDeviceResult.Amount, out amount))
            {
                request.Amount = amount;
            }

            request.InvoiceNumber = payDeviceResult.InvoiceNumber ?? string.Empty;
            request.AuthorizationNumber = payDeviceResult.AuthorizationNumber ?? string.Empty;
            request.OldTraceNo = payDeviceResult.CertificateNumber ?? string.Empty;
            request.BatchNumber = payDeviceResult.BatchNumber ?? string.Empty;
            request.OldRefNo = payDeviceResult.TradingRefNumber ?? string.Empty;
            request.MerchantTradeNumber = payDeviceResult.MerchantTradeNumber ?? string.Empty;
            request.OldDate = BuildOldDate(payDeviceResult);
        }

        /// <summary>
        /// Unlike GetEntryByPayMode, there is no upper-casing and no word aliases; anything other
        /// than the three codes means card.
        /// </summary>
        private static PayDeviceEntryType GetEntryByAppType(string appType)
        {
            switch ((appType ?? string.Empty).Trim())
            {
                case O2OAppType:
                    return PayDeviceEntryType.BCO2O;
                case UnionPayQRAppType:
                    return PayDeviceEntryType.BCUnionPayQRCode;
                case DigitalRMBAppType:
                    return PayDeviceEntryType.BCDigitalRMB;
                default:
                    return PayDeviceEntryType.BCCard;
            }
        }

        /// <summary>
        /// Builds the digit string that GetOldTransactionDate splits. With no trading date it falls
        /// back to CreateDate (set by Analyze at parse time) as yyyyMMddHHmmss, or empty if
        /// CreateDate is unset. TradingDate yyyyMMdd plus TradingTime HHmmss gives 14 digits.
        /// </summary>
        private static string BuildOldDate(PayDeviceResult payDeviceResult)
        {
            if (payDeviceResult.CreateDate > DateTime.MinValue
                && string.IsNullOrWhiteSpace(payDeviceResult.TradingDate))
                return payDeviceResult.CreateDate.ToString("yyyyMMddHHmmss");

            string date = (payDeviceResult.TradingDate ?? string.Empty).Trim();
            string time = (payDeviceResult.TradingTime ?? string.Empty).Trim();
            if (date.Length == 0)
            {
                return payDeviceResult.CreateDate > DateTime.MinValue
                        ? payDeviceResult.CreateDate.ToString("yyyyMMddHHmmss")
                        : string.Empty;
            }

            // A four-digit MMdd date gets CreateDate's year, or the current year when CreateDate
            // is unset.
            if (date.Length == 4)
            {
                date = (payDeviceResult.CreateDate > DateTime.MinValue
                            ? payDeviceResult.CreateDate.Year
                            : DateTime.Now.Year).ToString("0000") + date;
            }
            // An eight-digit date with no time borrows CreateDate's time, giving the full 14
            // digits.
            if (date.Length == 8 && time.Length == 0 && payDeviceResult.CreateDate > DateTime.MinValue)
            {
                time = payDeviceResult.CreateDate.ToString("HHmmss");
            }
            return date + time;
        }
    }
}
