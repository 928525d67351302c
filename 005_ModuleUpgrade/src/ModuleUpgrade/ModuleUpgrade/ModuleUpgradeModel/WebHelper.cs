/*
 * Builds and sends one HttpWebRequest with a JSON content type, fixed browser-like headers and
 * optional caller headers. A body is written only for POST, and the response is returned for the
 * caller to read and dispose. The timeout is in milliseconds, so the default is 5 seconds.
 */
using PeltaLin.Client.Extend.ModuleUpgrade.Service;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace ModuleUpgrade.ModuleUpgrade.ModuleUpgradeModel
{
    public class WebHelper
    {

        public static HttpWebResponse HttpRequest(string Uri, string paramsData, string Method = "POST", int timeout = 5000, Dictionary<string, String> headers = null)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Uri);
            request.Method = Method;
            request.ContentType = "application/json";
            request.Timeout = timeout;
            // The method name is compared without regard to case. A GET is sent as form-urlencoded
            // unless the caller's headers supply a Content-Type.
            if (Method.ToLower() == "get")
            {
                request.ContentType = "application/x-www-form-urlencoded";
            }
            request.UserAgent = "Mozilla/5.0 (Windows; U; Windows NT 6.1; zh-CN; rv:1.9.2.13) Gecko/20101203 Firefox/3.6.13";
            request.Headers.Add("Accept-Language", "zh-cn,en-us;q=0.8,zh-hk;q=0.6,ja;q=0.4,zh;q=0.2");
            request.Headers.Add("DnsVersion", "0.1");
            request.Accept = "text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";
            if (headers != null)
            {
                // Content-Type has to be set through the ContentType property, not Headers.Add. It
                // is therefore taken out of the caller's dictionary, and this call changes that
                // dictionary.
                if (headers.ContainsKey("Content-Type"))
                {
                    request.ContentType = headers["Content-Type"];
                    headers.Remove("Content-Type");
                }
                foreach (var item in headers)
                {
                    request.Headers.Add(item.Key, item.Value);
                }
            }

            // A body is written only when data is given and the method is POST, in any letter
            // case.
            if (paramsData != null && Method.ToUpper().Equals("POST"))
            {
                using (StreamWriter sw = new StreamWriter(request.GetRequestStream()))
                {
                    sw.Write(paramsData);
                    sw.Flush();
                    sw.Close();
                }
            }
            return request.GetResponse() as HttpWebResponse;
        }

    }
}
