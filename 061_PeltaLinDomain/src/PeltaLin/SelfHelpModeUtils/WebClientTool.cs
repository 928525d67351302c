/*
 * Sends one HTTP request with HttpWebRequest and returns the response body decoded as UTF-8 text.
 * Access lets every error reach the caller. AccessExt also sets a content type and extra headers,
 * and turns any exception into a null result.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;

namespace PeltaLin.SelfHelpModeUtils
{
    public class WebClientTool
    {
        public string Access(string url, string requestData, string method = "GET")
        {
            string responseData = "";
            HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
            req.Method = method;
            // 20000 ms, so a request can wait up to 20 seconds before the request or response call
            // throws a timeout.
            req.Timeout = 20000;
            // A body is written only for a non-GET method with non-empty data. The comparison is
            // case-sensitive, so "get" counts as non-GET.
            if (method != "GET" && !string.IsNullOrEmpty(requestData))
            {
                using (Stream s = req.GetRequestStream())
                {
                    byte[] btdata = Encoding.UTF8.GetBytes(requestData);

                    s.Write(btdata, 0, btdata.Length);

                    s.Close();
                }
            }
            // GetResponse throws a WebException for error status codes as well as network
            // failures, so Access returns only after a successful response.
            using (WebResponse ws = req.GetResponse())
            {
                using (Stream sw = ws.GetResponseStream())
                {
                    using (StreamReader sr = new StreamReader(sw, Encoding.UTF8))
                    {
                        responseData = sr.ReadToEnd();
                    }
                    sw.Close();
                }
                ws.Close();
            }
            return responseData;
        }

        /// <summary>
        /// Access扩展
        /// </summary>
        /// <param name="url"></param>
        /// <param name="requestData"></param>
        /// <param name="method"></param>
        /// <param name="ContentType"></param>
        /// <param name="headers">请求头部键值对集合</param>
        public string AccessExt(string url, string requestData, string method,string ContentType, params KeyValuePair<string, string>[] headers)
        {
            try
            {
                string responseData = "";
                HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
                req.Method = method;
                req.ContentType = ContentType;
                req.Timeout = 20000;
                if (headers != null)
                {
                    foreach (KeyValuePair<string, string> header in headers)
                    {
                        // Headers.Add throws for headers that HttpWebRequest reserves for its own
                        // properties, and the catch below turns that into null like any other
                        // failure.
                        req.Headers.Add(header.Key, header.Value);
                    }
                }
                if (method != "GET" && !string.IsNullOrEmpty(requestData))
                {
                    using (Stream s = req.GetRequestStream())
                    {
                        byte[] btdata = Encoding.UTF8.GetBytes(requestData);

                        s.Write(btdata, 0, btdata.Length);

                        s.Close();
                    }
                }
                using (WebResponse ws = req.GetResponse())
                {
                    using (Stream sw = ws.GetResponseStream())
                    {
                        using (StreamReader sr = new StreamReader(sw, Encoding.UTF8))
                        {
                            responseData = sr.ReadToEnd();
                        }
                        sw.Close();
                    }
                    ws.Close();
                }
                return responseData;
            }
            catch (Exception ex)
            {
                // Callers get null on any failure, including a timeout or an error status, and
                // must check for it before parsing.
                return null;
            }
        }

    }
}
