/*
 * Calls a remote cloud printing HTTP API to print receipts and to add, delete, edit, query and
 * clear printers. Each public method checks its arguments and puts them, escaped where needed,
 * into a string dictionary. RequestJson passes that dictionary to Request, which appends the
 * account fields, a timestamp and a SHA1 signature, posts the form body and returns the response
 * text; RequestJson then parses that text into a FeieResult<T>. The static url, user and ukey
 * fields are shared by every call and never change at runtime. HTTP failures surface as exceptions
 * through ThrowWebError, while API-level failures come back as a FeieResult whose IsSuccess is
 * false.
 */
using PeltaLin.Infrastructure.Data;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public class FeieApiUtils
    {
        /// <summary>
        /// Every operation posts to this one endpoint; the operation is chosen by the apiname form
        /// field, not by the URL path.
        /// </summary>
        private static string url = "http://api.feieyun.cn/Api/Open/";
        /// <summary>
        /// Both values are used on every request: user is sent in the body as plain text, while
        /// ukey is never sent and only feeds the signature.
        /// </summary>
        private static string user = "<FEIE_USER>";
        private static string ukey = "<FEIE_UKEY>";

        /// <summary>
        /// 生成飞鹅要求的sha1 加密字符串
        /// </summary>
        /// <param name="user">飞鹅开放平台登录账号</param>
        /// <param name="ukey">飞鹅开放平台登录账号密钥</param>
        /// <param name="stime">stime</param>
        /// <returns></returns>
        static string ToSha1(string user, string ukey, string stime)
        {
            // The three strings are joined with no separator before hashing, so the signature
            // changes whenever the timestamp does. Each hash byte becomes two hex digits, and the
            // whole string is lower-cased into 40 characters; for example, byte 0xAB becomes "ab".
            Byte[] bytes = Encoding.UTF8.GetBytes(user + ukey + stime);
            Byte[] hash = SHA1.Create().ComputeHash(bytes);
            var sb = new StringBuilder();
            foreach (var item in hash)
            {
                sb.Append(item.ToString("X2"));
            }
            return sb.ToString().ToLower();
        }

        /// <summary>
        /// Returns whole seconds between time and the 1970-01-01 epoch converted to local time, so
        /// passing DateTime.Now gives the current Unix time. For example, in a UTC+8 zone the local
        /// epoch is 08:00 that day, and a time of 08:01:30 gives 90; any fraction of a second is
        /// cut off by the int cast.
        /// </summary>
        static int ToStamp(DateTime time)
        {
            var start = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            return (int)(time - start).TotalSeconds;
        }

        /// <summary>
        /// Builds an x-www-form-urlencoded body by joining args as key=value pairs with '&amp;'.
        /// Values are appended exactly as given, so callers must escape any value that may hold
        /// reserved characters such as '&amp;' or '='. The user, stime, sig and apiname fields
        /// always come last, and null or empty args give a body holding just those four fields.
        /// </summary>
        static string Request(string apiName, Dictionary<string, string> args)
        {
            var req = (HttpWebRequest)HttpWebRequest.Create(url);
            req.Method = "POST";
            var utf8 = new UTF8Encoding();
            var sb = new StringBuilder();
            if (args != null && args.Count > 0)
            {
                foreach (var item in args)
                {
                    if (sb.Length > 0) sb.Append('&');
                    sb.Append(item.Key);
                    sb.Append('=');
                    sb.Append(item.Value);
                }
            }
            // The timestamp is taken once and used for both the signature and the stime field;
            // reading the clock twice could let the two differ across a second boundary, and the
            // signature would then not match.
            var stime = ToStamp(DateTime.Now);
            string stime2 = stime.ToString();
            string sig = ToSha1(user, ukey, stime2);
            // A separator is added only after custom args, so an empty args gives a body that
            // starts with "user=".
            if (sb.Length > 0) sb.Append('&');
            sb.Append("user=");
            sb.Append(user);
            sb.Append("&stime=");
            sb.Append(stime2);
            sb.Append("&sig=");
            sb.Append(sig);
            sb.Append("&apiname=");
            sb.Append(apiName);

            // ContentLength must be the UTF-8 byte count, not the character count, so that
            // multi-byte text such as Chinese content is measured correctly.
            byte[] bodyBytes = utf8.GetBytes(sb.ToString());
            req.ContentType = "application/x-www-form-urlencoded";
            req.ContentLength = bodyBytes.Length;
            // The body is written in full and the stream closed before GetResponse, because
            // ContentLength was already fixed above.
            using (var writer = req.GetRequestStream())
            {
                writer.Write(bodyBytes, 0, bodyBytes.Length);
            }

            HttpWebResponse resp = null;
            string result = null;
            // ThrowWebError always throws, so result is returned only after a successful read;
            // finally closes the response whenever one was obtained.
            try
            {
                resp = (HttpWebResponse)req.GetResponse();
                using (StreamReader reader = new StreamReader(resp.GetResponseStream(), Encoding.UTF8))
                {
                    result = reader.ReadToEnd();
                }
            }
            catch (WebException ex)
            {
                ThrowWebError(ex);
            }
            finally
            {
                if (resp != null) resp.Close();
            }

            return result;
        }

        /// <summary>
        /// Request runs first, so its HTTP exceptions propagate before any parsing happens; T sets
        /// the type of the envelope's data member.
        /// </summary>
        static FeieResult<T> RequestJson<T>(string apiName, Dictionary<string, string> args)
        {
            var json = Request(apiName, args);
            var data = JsonHelper.ToObject<FeieResult<T>>(json, null);
            return data;
        }

        /// <summary>
        /// 单台指定打印机发送订单。
        /// </summary>
        /// <param name="sn">打印机编号</param>
        /// <param name="content">打印内容(文本和控制符的组合)。单笔订单最大可传输5000字节</param>
        /// <returns>如果状态码为200或202，表示请求成功到达服务端；如果是400或503，请稍后重试；status为3或4，表示打印机处于脱机状态，此时请检查设备是否正常开机及联网</returns>
        /// <see cref="https://github.com/FeiE-Open/Development-Documentation/blob/master/FeieYun-SmartPrint-Interface-Docs-Utf-8.md#%E5%8D%95%E5%8F%B0%E6%8C%87%E5%AE%9A%E6%89%93%E5%8D%B0%E6%9C%BA%E5%8F%91%E9%80%81%E8%AE%A2%E5%8D%95"/>
        /// <see cref="https://stackoverflow.com/a/27997380/10313753"/>
        public static FeieResult<string> Print(string sn, string content)
        {
            // The content is escaped as a whole, so line breaks and printer markup in it survive
            // the form encoding; the data in the reply is read as a string.
            var args = new Dictionary<string, string>();
            args["sn"] = sn;
            args["content"] = Uri.EscapeDataString(content);
            args["times"] = "1"; // 强制写死打印1次
            return RequestJson<string>("Open_printMsg", args);
        }

        /// <summary>
        /// 检查飞鹅打印机备注称和手机号是否符合要求
        /// </summary>
        private static void CheckPrinterDesc(string field, string desc)
        {
            // A null value passes. '#' and newline are rejected because AddPrinters joins fields
            // with " # " and ends each printer with a newline, so either character would split a
            // record. Only the first rule that fails is reported.
            if (desc != null)
            {
                if (desc.Contains("#"))
                {
                    throw new ArgumentException(string.Format("“{0}”不能包含：#", field));
                }
                else if (desc.Contains("\n"))
                {
                    throw new ArgumentException(string.Format("“{0}”不能包含换行符", field));
                }
            }
        }

        /// <summary>
        /// 批量添加飞鹅打印机
        /// </summary>
        /// <param name="printers">要绑定的打印机信息，支持批量</param>
        /// <returns></returns>
        /// <see cref="https://github.com/FeiE-Open/Development-Documentation/blob/master/FeieYun-SmartPrint-Interface-Docs-Utf-8.md#%E6%89%B9%E9%87%8F%E6%B7%BB%E5%8A%A0%E6%89%93%E5%8D%B0%E6%9C%BA"/>
        public static FeieResult<FeieAddPrinterResultData> AddPrinters(params FeieAddPrinterRequestItem[] printers)
        {
            // A null or empty list is rejected before any request is sent. Each item needs a
            // non-empty Sn and Key, while Remark and PhoneNo may be null.
            if (printers == null || printers.Length == 0) throw new ArgumentOutOfRangeException(nameof(printers));
            var sb = new StringBuilder();
            foreach (var item in printers)
            {
                if (string.IsNullOrEmpty(item.Sn)) throw new ArgumentException("“打印机编号Sn”不能为空。");
                if (string.IsNullOrEmpty(item.Key)) throw new ArgumentException("“打印机识别码Key”不能为空。");
                CheckPrinterDesc(nameof(FeieAddPrinterRequestItem.Sn), item.Sn);
                CheckPrinterDesc(nameof(FeieAddPrinterRequestItem.Key), item.Key);
                CheckPrinterDesc(nameof(FeieAddPrinterRequestItem.Remark), item.Remark);
                CheckPrinterDesc(nameof(FeieAddPrinterRequestItem.PhoneNo), item.PhoneNo);
                // One line per printer. For example, Sn "A1", Key "k9", Remark "Bar" and a null
                // PhoneNo give "A1 # k9 # Bar # " followed by a newline; AppendFormat writes null
                // fields as empty text.
                sb.AppendFormat("{0} # {1} # {2} # {3}\n", item.Sn, item.Key, item.Remark, item.PhoneNo);
            }

            var args = new Dictionary<string, string>();
            // The whole multi-line block is escaped once, so its '#' separators and newlines
            // travel as percent-escapes inside a single form field.
            args["printerContent"] = Uri.EscapeDataString(sb.ToString());
            return RequestJson<FeieAddPrinterResultData>("Open_printerAddlist", args);
        }

        /// <summary>
        /// 批量删除打印机
        /// </summary>
        /// <param name="printerSnList">打印机sn列表</param>
        /// <returns></returns>
        /// <see cref="https://github.com/FeiE-Open/Development-Documentation/blob/master/FeieYun-SmartPrint-Interface-Docs-Utf-8.md#%E6%89%B9%E9%87%8F%E5%88%A0%E9%99%A4%E6%89%93%E5%8D%B0%E6%9C%BA"/>
        public static FeieResult<FeieDeletePrinterResultData> DeletePrinters(params string[] printerSnList)
        {
            if (printerSnList == null || printerSnList.Length == 0) throw new ArgumentOutOfRangeException(nameof(printerSnList));
            var sb = new StringBuilder();
            foreach (var sn in printerSnList)
            {
                // Serial numbers are joined with '-', so ["A1", "B2"] is sent as "A1-B2".
                if (sb.Length > 0) sb.Append('-');
                sb.Append(sn);
            }
            var args = new Dictionary<string, string>();
            args["snlist"] = Uri.EscapeDataString(sb.ToString());
            return RequestJson<FeieDeletePrinterResultData>("Open_printerDelList", args);
        }

        /// <summary>
        /// 修改打印机信息
        /// </summary>
        /// <param name="sn">打印机编号</param>
        /// <param name="remark">备注名称</param>
        /// <param name="phoneNo">流量卡号码</param>
        /// <returns></returns>
        /// <see cref="https://github.com/FeiE-Open/Development-Documentation/blob/master/FeieYun-SmartPrint-Interface-Docs-Utf-8.md#%E4%BF%AE%E6%94%B9%E6%89%93%E5%8D%B0%E6%9C%BA%E4%BF%A1%E6%81%AF"/>
        public static FeieResult<bool> ChangePrinterInfo(string sn, string remark, string phoneNo)
        {
            // Empty strings are rejected just like null for sn and remark. The remark is sent
            // under the name field, and phonenum is sent only when phoneNo is non-empty.
            if (string.IsNullOrEmpty(sn)) throw new ArgumentNullException(nameof(sn));
            if (string.IsNullOrEmpty(remark)) throw new ArgumentNullException(nameof(remark));

            var args = new Dictionary<string, string>();
            args["sn"] = Uri.EscapeDataString(sn);
            args["name"] = Uri.EscapeDataString(remark);           
            if (!string.IsNullOrEmpty(phoneNo))
            {
                args["phonenum"] = Uri.EscapeDataString(phoneNo);
            }
            return RequestJson<bool>("Open_printerEdit", args);
        }

        /// <summary>
        /// 查询打印机是否在线
        /// </summary>
        /// <param name="sn">打印机编号</param>
        /// <returns></returns>
        /// <see cref="https://github.com/FeiE-Open/Development-Documentation/blob/master/FeieYun-SmartPrint-Interface-Docs-Utf-8.md#%E6%9F%A5%E8%AF%A2%E6%89%93%E5%8D%B0%E6%9C%BA%E6%98%AF%E5%90%A6%E5%9C%A8%E7%BA%BF"/>
        public static FeieResult<string> QueryPrinterStatus(string sn)
        {
            // sn is required, and the printer status comes back unparsed as the text in data.
            if (string.IsNullOrEmpty(sn)) throw new ArgumentNullException(nameof(sn));

            var args = new Dictionary<string, string>();
            args["sn"] = Uri.EscapeDataString(sn);
            return RequestJson<string>("Open_queryPrinterStatus", args);
        }

        /// <summary>
        /// 清空待打印队列
        /// </summary>
        /// <see cref="https://github.com/FeiE-Open/Development-Documentation/blob/master/FeieYun-SmartPrint-Interface-Docs-Utf-8.md#%E6%B8%85%E7%A9%BA%E5%BE%85%E6%89%93%E5%8D%B0%E9%98%9F%E5%88%97"/>
        public static FeieResult<bool> CleanPrintQueue(string sn)
        {
            // A null sn reaches Uri.EscapeDataString, which throws ArgumentNullException before
            // any request is made.
            var args = new Dictionary<string, string>();
            args["sn"] = Uri.EscapeDataString(sn);
            return RequestJson<bool>("Open_delPrinterSqs", args);
        }

        /// <summary>
        /// When the failure has no HTTP response, as with a connection error, the original
        /// WebException is rethrown. Otherwise it is wrapped in FeieServerException, which carries
        /// the status code (for example 503) and keeps the WebException as its inner exception.
        /// This method never returns normally.
        /// </summary>
        private static void ThrowWebError(WebException ex)
        {
            var resp = (HttpWebResponse)ex.Response;
            if (resp == null) throw ex;
            throw new FeieServerException(resp.StatusCode, $"请求飞鹅接口时，服务端返回异常：{resp.StatusCode}", ex);
        }
    }
}
