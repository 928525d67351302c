/*
 * Wraps a cloud printing HTTP API in static methods. Each public method checks its input and
 * builds a dictionary of form fields, URL-escaping the values itself. It then calls RequestJson,
 * which uses Request to append the account, a timestamp, a signature and the API name, POST the
 * form and read the body. RequestJson turns that body into a FeieResult<T>. The endpoint and
 * account fields are static and shared by every call. An HTTP error response becomes a
 * FeieServerException, and a failure with no response rethrows the original WebException.
 */
using System;
using System.IO;
using System.Net;

using System.Text;       

using System.Collections.Generic;       

using System.Security.Cryptography;     


namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public class FeieApiUtils
    {
        /// <summary>
        /// Every operation posts to this one address; the apiname form field chooses which
        /// operation runs.
        /// </summary>
        private static string url = "http://api.feieyun.cn/Api/Open/" ;
        /// <summary>
        /// Sent as the user field on every request and also hashed into sig, whereas ukey only goes
        /// into the hash and is never sent itself.
        /// </summary>
        private static string user = "printer-account@example.com";  //用户名（必填）
        private static string ukey = "YOUR_FEIE_UKEY";   //飞鹅云API Key（必填）

        /// <summary>
        /// 请求sha1加密
        /// </summary>
        /// <param name="user"></param>
        /// <param name="ukey"></param>
        /// <param name="stime"></param>
        /// <returns></returns>
        private static string ToSha1(string user, string ukey, string stime)
        {
            // The signed text is a plain concatenation with no separators: user, then ukey, then
            // the timestamp as decimal seconds.
            byte[] sha1Bytes = System.Text.Encoding.UTF8.GetBytes(user + ukey + stime);
            System.Security.Cryptography.SHA1 sha1 = System.Security.Cryptography.SHA1.Create();
            byte[] innerHash = sha1.ComputeHash(sha1Bytes);
            System.Text.StringBuilder buffer = new System.Text.StringBuilder();
            foreach (byte item in innerHash)
            {
                // Each byte becomes two upper-case hex digits, and the whole string is then
                // lower-cased, giving 40 lower-case hex characters for a SHA-1 digest.
                buffer.Append(item.ToString("X2"));
            }
            return buffer.ToString().ToLower();
        }

        /// <summary>
        /// 生成时间戳
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        private static int ToStamp(DateTime time) 
        {
            // The Unix epoch is moved into local time so that subtracting it from the local
            // DateTime.Now gives seconds since the epoch.
            DateTime date1 = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            TimeSpan span = (TimeSpan)(time - date1);
            // The cast truncates the fraction, so 12.9 seconds becomes 12.
            return (int)span.TotalSeconds;
        }

        /// <summary>
        /// 请求接口返回内容
        /// </summary>
        /// <param name="apiName"></param>
        /// <param name="args"></param>
        /// <returns></returns>       
        private static string Request(string apiName, Dictionary<string, string> args)
        {                    
            // 创建请求

            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
            // The whole call is a single form POST; there is no query string.
            req.Method = "POST";

            UTF8Encoding ut8 = new UTF8Encoding();
            StringBuilder formData = new StringBuilder();

            // 添加请求参数

            if (args != null  && args.Count > 0) {
                foreach (KeyValuePair<string, string> entry in args) {
                    if (formData.Length > 0) formData.Append('&');
                    formData.Append(entry.Key);
                    formData.Append('=');
                    formData.Append(entry.Value);
                }
            } 

            // 添加签名
            
            int stamp = ToStamp(DateTime.Now);
            string stimes = stamp.ToString();
            string sigr = ToSha1(user, ukey, stimes);

            // The separator is added only when caller fields exist. For example, Print produces
            // "sn=…&content=…&times=1&user=…&stime=…&sig=…&apiname=Open_printMsg".
            if (formData.Length > 0) formData.Append('&');
            formData.Append("user=");
            formData.Append(user);
            formData.Append("&stime=");
            formData.Append(stimes);
            formData.Append("&sig=");
            formData.Append(sigr);
            formData.Append("&apiname=");
            formData.Append(apiName);
            
            byte[] data = ut8.GetBytes(formData.ToString());

            req.ContentType = "application/x-www-form-urlencoded";
            // ContentLength is the UTF-8 byte count, not the character count, and it must be set
            // before the request stream is opened.
            req.ContentLength = data.Length;

            // The body is written outside the try below, so a WebException raised while sending
            // reaches the caller directly, without going through ThrowWebError.
            using (Stream stream = req.GetRequestStream()) {
                stream.Write(data, 0, data.Length);
            }

            HttpWebResponse res = null;
            string result = null;

            try {                
                res = (HttpWebResponse)req.GetResponse();
                using(StreamReader sr = new StreamReader(res.GetResponseStream(), Encoding.UTF8)) {
                    result = sr.ReadToEnd();
                }
            }
            catch (WebException webError) {
                // ThrowWebError always throws, so result is returned only when a response body was
                // read.
                ThrowWebError(webError);
            }
            finally {
                // The response is closed on both the success path and the error path.
                if (res != null) res.Close();
            }
            
            return result;
        }
        
        /// <summary>
        /// 请求并且解析json返回值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="apiName"></param>
        /// <param name="args"></param>
        /// <returns></returns>        
        private static FeieResult<T> RequestJson<T>(string apiName, Dictionary<string, string> args)
        {
            string str = Request(apiName, args);
            // Every public call goes through here, so the HTTP body is always read as the
            // FeieResult<T> envelope.
            return Infrastructure.Data.JsonHelper.ToObject<FeieResult<T>>(str);
        }
        
        /// <summary>
        /// 里面不要带GS V 62等打印机命令，否则会被转成*
        /// </summary>
        /// <param name="sn"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        public static FeieResult<string> Print(string sn, string content)
        {
            var args = new Dictionary<string, string>();
            args["sn"] = sn;
            // Content is escaped here because Request appends values raw; times is fixed at "1" on
            // every call.
            args["content"] = Uri.EscapeDataString(content);
            args["times"] = "1";
            return RequestJson<string>("Open_printMsg", args);
        }

        /// <summary>
        /// AddPrinters builds one line per printer with " # " between fields, so a '#' or a newline
        /// inside a field would shift or split that line; null fields are allowed.
        /// </summary>
        private static void CheckPrinterDesc(string field, string desc)
        {
            if (desc == null) return;
            if (desc.Contains("#"))
                throw new ArgumentException($"“{field}”不能包含：#");
            if (desc.Contains("\n"))
                throw new ArgumentException($"“{field}”不能包含换行符");
        }

        /// <summary>
        /// 添加打印机。注意一个飞鹅账号只支持100台打印机
        /// </summary>
        /// <param name="printers"></param>
        /// <returns></returns>
        public static FeieResult<FeieAddPrinterResultData> AddPrinters(params FeieAddPrinterRequestItem[] printers)
        {
            // A null or empty list is rejected before any request is made.
            if (printers == null || printers.Length == 0)
                throw new ArgumentOutOfRangeException(nameof(printers));

            var sb = new StringBuilder();
            foreach(var t in printers)
            {
                if(string.IsNullOrEmpty(t.Sn))
                    throw new ArgumentException("“打印机编号Sn”不能为空。");
                if (string.IsNullOrEmpty(t.Key))
                    throw new ArgumentException("“打印机识别码Key”不能为空。");
                CheckPrinterDesc(nameof(t.Sn), t.Sn);
                CheckPrinterDesc(nameof(t.Key), t.Key);
                CheckPrinterDesc(nameof(t.Remark), t.Remark);
                CheckPrinterDesc(nameof(t.PhoneNo), t.PhoneNo);
                // For example, Sn "A1", Key "k9", Remark null and PhoneNo "123" give the line "A1
                // # k9 #  # 123\n"; a null field becomes empty text.
                sb.AppendFormat("{0} # {1} # {2} # {3}\n", t.Sn, t.Key, t.Remark, t.PhoneNo);
            }
            var data = new Dictionary<string, string>();
            data["printerContent"] = Uri.EscapeDataString(sb.ToString());
            return RequestJson<FeieAddPrinterResultData>("Open_printerAddlist", data);
        }

        /// <summary>
        /// 根据打印机编号删除打印机
        /// </summary>
        /// <param name="printerSnList">打印机编号</param>
        /// <returns></returns>
        public static FeieResult<FeieDeletePrinterResultData> DeletePrinters(params string[] printerSnList)
        {
            if (printerSnList == null || printerSnList.Length == 0)
                throw new ArgumentOutOfRangeException(nameof(printerSnList));
            var sb = new StringBuilder();
            foreach(var t in printerSnList)
            {
                // Serial numbers are joined with '-', so ["A1","B2"] is sent as "A1-B2".
                if (sb.Length > 0) sb.Append('-');
                sb.Append(t);
            }
            var data = new Dictionary<string, string>();
            data["snlist"] = Uri.EscapeDataString(sb.ToString());
            return RequestJson<FeieDeletePrinterResultData>("Open_printerDelList", data);
        }

        /// <summary>
        /// 修改打印机信息
        /// </summary>
        /// <param name="sn"></param>
        /// <param name="remark"></param>
        /// <param name="phoneNo"></param>
        /// <returns></returns>

        public static FeieResult<bool> ChangePrinterInfo(string sn, string remark, string phoneNo)
        {            
            // The serial number and remark are both required; the remark is sent under the field
            // name "name".
            if (string.IsNullOrEmpty(sn)) throw new ArgumentNullException(nameof(sn));
            if (string.IsNullOrEmpty(remark)) throw new ArgumentNullException(nameof(remark));
            var data = new Dictionary<string, string>();
            data["sn"] = Uri.EscapeDataString(sn);
            data["name"] = Uri.EscapeDataString(remark);
            // The phone number is sent only when it is non-empty, so an empty value leaves it out
            // of the request.
            if (!string.IsNullOrEmpty(phoneNo))
                data["phonenum"] = Uri.EscapeDataString(phoneNo);
            return RequestJson<bool>("Open_printerEdit", data);
        }

        public static FeieResult<string> QueryPrinterStatus(string sn)
        {
            // An empty serial number fails before any request is made.
            if (string.IsNullOrEmpty(sn)) throw new ArgumentNullException(nameof(sn));
            var data = new Dictionary<string, string>();
            data["sn"] = Uri.EscapeDataString(sn);
            return RequestJson<string>("Open_queryPrinterStatus", data);
        }

        /// <summary>
        /// 清除队列中的所有打印任务，队列包括正在打印、等待打印、打印失败并处于重试状态的打印请求。
        /// </summary>
        /// <param name="sn"></param>
        /// <returns></returns>
        public static FeieResult<bool> CleanPrintQueue(string sn)
        {
            var data = new Dictionary<string, string>();
            // There is no check on sn here; a null value makes Uri.EscapeDataString throw
            // ArgumentNullException.
            data["sn"] = Uri.EscapeDataString(sn);
            return RequestJson<bool>("Open_delPrinterSqs", data);
        }

        private static void ThrowWebError(WebException ex)
        {
            // With no response, as when the connection itself fails, the original exception is
            // rethrown; otherwise the HTTP status code is carried in FeieServerException.
            var res = (HttpWebResponse)ex.Response;
            if (res == null) throw ex;
            throw new FeieServerException(res.StatusCode, $"请求飞鹅接口时，服务端返回异常：{res.StatusCode}", ex);
        }
    }
}
