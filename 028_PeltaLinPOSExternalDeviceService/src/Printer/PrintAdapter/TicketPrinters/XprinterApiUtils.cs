/*
 * A static HTTP client for the Xpyun open API. Each public method runs the same steps: InitRequest
 * stamps the shared credential fields onto the caller's request object, Json.NET serializes it,
 * HttpPost sends it to a path under BASE_URL, and the reply is deserialized into an XpResult of
 * the endpoint's data type. HTTP failures that come with a response, or none, are rethrown as
 * XprinterServerException. Because InitRequest overwrites User, Timestamp, Sign and Debug, values
 * the caller set there are replaced.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters
{
    public class XprinterApiUtils
    {
        private static readonly string BASE_URL = "https://open.xpyun.net";

        private static string USER_ID = "developer@mail.example";//你的开发版ID
        private static string USER_KEY = "YOUR_XPYUN_USER_KEY";//你的开发版Key 
        //文档网站 http://api.xpyun.net/#/api/openapi/confirDoc


        static string sign(string signSource)
        {
            // Despite the variable name, the hash is SHA-1 over the UTF-8 bytes. The digest is
            // returned as lowercase hex, and any exception during hashing leaves the result as an
            // empty string.
            string signKey = "";
            try
            {
                var md5 = SHA1.Create();

                UTF8Encoding encoding = new UTF8Encoding();

                byte[] bytes = encoding.GetBytes(signSource);

                md5.ComputeHash(bytes);
                // ComputeHash fills the Hash property, which is read back here.
                signKey = byteToHexStr(md5.Hash, md5.Hash.Length);
            }
            catch (Exception)
            {
            }
            return signKey;
        }

        /// <summary>
        /// Formats each byte as two uppercase hex digits and lowercases the result, so 0xAB becomes
        /// "ab". A null array gives "", and length must not exceed the array length.
        /// </summary>
        static string byteToHexStr(byte[] bytes, int length)
        {
            string returnStr = "";
            if (bytes != null)
            {
                for (int i = 0; i < length; i++)
                {
                    returnStr += bytes[i].ToString("X2");
                }
            }
            return returnStr.ToLower();
        }


        /**
         * 属性初始化
         */
        private static void InitRequest(XpRequestBase request)
        {
            request.User = USER_ID;
            // Whole seconds since the Unix epoch in UTC: the fixed tick offset is subtracted, then
            // the result is divided by 10,000,000 ticks per second, with integer division dropping
            // the fraction.
            request.Timestamp = (DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000000 + "";
            // The signature source is user, key and timestamp joined with no separators, in that
            // order. It must use the timestamp just set, so the two lines cannot be swapped.
            request.Sign = sign(request.User + USER_KEY + request.Timestamp);
            request.Debug = "0";

        }


        /// <summary>
        /// A null object serializes to an empty string rather than "null".
        /// </summary>
        private static string Object2Json(object obj)
        {
            if (obj != null)
            {
                return JsonConvert.SerializeObject(obj);
            }
            return "";
        }

        /// <summary>
        /// A null or empty reply gives default(T), so callers receive null for XpResult results.
        /// </summary>
        private static T Json2Object<T>(string jsonString)
        {

            if (!string.IsNullOrEmpty(jsonString))
            {
                return JsonConvert.DeserializeObject<T>(jsonString);
            }

            return default(T);
        }


        //提交内容
        private static string HttpPost(string url, string content)
        {
            // The body is written before the try block. Connection failures while opening the
            // request stream therefore propagate as a plain WebException, not as
            // XprinterServerException.
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            request.Method = "POST";
            UTF8Encoding encoding = new UTF8Encoding();
            byte[] bytes = encoding.GetBytes(content);
            request.ContentType = "application/json;charset=UTF-8";
            request.ContentLength = bytes.Length;
            using (Stream stream = request.GetRequestStream())//创建请求流
            {
                stream.Write(bytes, 0, bytes.Length);//把数据写进请求流
            }
            HttpWebResponse response = null;
            string remsg = null;
            try
            {
                // Non-success HTTP statuses make GetResponse throw a WebException, which is
                // handled below.
                response = request.GetResponse() as HttpWebResponse;//向服务器请求，获取响应（响应流）
                using (StreamReader streamReader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))//创建读取流
                {
                    remsg = streamReader.ReadToEnd();
                }
            }
            catch (WebException error)
            {
                // ThrowWebError always throws, so after an error remsg is never returned.
                ThrowWebError(error);
            }
            finally
            {
                // Closes the response on both success and failure paths.
                if (response != null) response.Close();
            }
            return remsg;
        }

        /// <summary>
        /// Without a response, for example when no connection was made, the status code is null;
        /// otherwise it carries the server's HTTP status.
        /// </summary>
        private static void ThrowWebError(WebException ex)
        {
            var response = (HttpWebResponse)ex.Response;
            if (response == null)
                throw new XprinterServerException(null, "请求芯烨云打印服务失败", ex);
            throw new XprinterServerException(response.StatusCode, string.Format(
                "请求芯烨云打印服务时，服务端返回异常：{0}", response.StatusCode), ex);
        }

        /// <summary>
        /// 添加打印机,调用这个POST接口向我们自己的服务器添加打印机并预绑定应用ID
        /// </summary>
        public static XpResult<XpPrinterResult> AddPrinters(XpAddPrinterRequest request)
        {
            // Same four steps as the other endpoints. InitRequest must run before serialization so
            // the signed fields are included in the JSON.
            var url = BASE_URL + "/api/openapi/xprinter/addPrinters";
            InitRequest(request);
            //再执行后续方法
            var json = Object2Json(request);
            var json1 = HttpPost(url, json);
            var re = Json2Object<XpResult<XpPrinterResult>>(json1);
            return re;
        }




        /// <summary>
        /// 发送打印内容
        /// </summary>
        public static XpResult<string> Print(XpPrintRequest request)
        {
            // Data is a string; XprinterCloudPrinter treats it as the order id to poll.
            var url = BASE_URL + "/api/openapi/xprinter/print";
            InitRequest(request);
            //再执行后续方法
            var json = Object2Json(request);
            var json1 = HttpPost(url, json);
            var re = Json2Object<XpResult<string>>(json1);
            return re;
        }


        /// <summary>
        /// 批量删除打印机
        /// </summary>
        public static XpResult<XpPrinterResult> DeletePrinters(DelPrinterRequest request)
        {
            var url = BASE_URL + "/api/openapi/xprinter/delPrinters";
            InitRequest(request);
            //再执行后续方法
            var json = Object2Json(request);
            var json1 = HttpPost(url, json);
            var re = Json2Object<XpResult<XpPrinterResult>>(json1);
            return re;
        }

        /// <summary>
        /// 修改打印机
        /// </summary>
        public static XpResult<bool> UpdatePrinterInfo(UpdPrinterRequest request)
        {
            var url = BASE_URL + "/api/openapi/xprinter/updPrinter";
            InitRequest(request);
            //再执行后续方法
            var json = Object2Json(request);
            var json1 = HttpPost(url, json);
            var re = Json2Object<XpResult<bool>>(json1);
            return re;
        }

        /// <summary>
        /// 清空打印机打印队列
        /// </summary>
        public static XpResult<bool> CleanPrinterQueue(XpPrinterRequest request)
        {
            var url = BASE_URL + "/api/openapi/xprinter/delPrinterQueue";
            InitRequest(request);
            //再执行后续方法
            var json = Object2Json(request);
            var json1 = HttpPost(url, json);
            var re = Json2Object<XpResult<bool>>(json1);
            return re;
        }

        /// <summary>
        /// 查询订单状态
        /// </summary>
        public static XpResult<bool> QueryOrderState(QueryOrderStateRequest request)
        {
            // Data is a bool that XprinterCloudPrinter polls until it becomes true.
            var url = BASE_URL + "/api/openapi/xprinter/queryOrderState";
            InitRequest(request);
            //再执行后续方法
            var json = Object2Json(request);
            var json1 = HttpPost(url, json);
            var re = Json2Object<XpResult<bool>>(json1);
            return re;
        }

        /// <summary>
        /// 查询打印机硬件是否正常
        /// </summary>
        public static XpResult<int> QueryPrinterStatus(XpPrinterRequest request)
        {
            // Data is an integer status code from the server.
            var url = BASE_URL + "/api/openapi/xprinter/queryPrinterStatus";
            InitRequest(request);
            //再执行后续方法
            var json = Object2Json(request);
            var json1 = HttpPost(url, json);
            var re = Json2Object<XpResult<int>>(json1);
            return re;
        }


    }
}
