/*
 * Normalizes request paths to the lower-case "/segment/" form and decides whether a request
 * belongs to an API context. IsRequestContextOption first compares an exact custom context path
 * read from the request settings, then falls back to a case-insensitive prefix match on the
 * request path.
 */
using System;
using System.Linq;
using PeltaLin.Infrastructure.Net.Http;

namespace PeltaLin.SystemModule.Api
{
    internal class ContextPathHelper
    {
        public static string GetCustomContextPath(HttpRequestOptions options)
        {
            string customContextPathKeyValue;
            // TryGetValue leaves the string null when the key is missing, which the empty check
            // below handles.
            options.Settings.TryGetValue("CustomContextPath",out customContextPathKeyValue);
            if (!string.IsNullOrEmpty(customContextPathKeyValue))
            {
                // A setting of "/Data_Report" becomes "/data_report/".
                return "/" + customContextPathKeyValue.Trim('/').ToLower() + "/";
            }
            return string.Empty;
        }

        public static string GetApiFirstPath(HttpRequestOptions options)
        {
            // For "/data_report/list" the second slash is at index 12, so the result is
            // "/data_report/".
            int firstIndex = options.Path.IndexOf('/',1);//skip the first char
            string apiFirstPath;
            if (firstIndex >= 0)
            {
                apiFirstPath = "/" + options.Path.Substring(0, firstIndex).Trim('/') + "/";
            }
            else
            {
                // With no second slash, "/orders" becomes "/orders/".
                apiFirstPath = "/" + options.Path.Trim('/') + "/";
            }
            return apiFirstPath.ToLower();
        }


        public static bool IsRequestContextOption(HttpRequestOptions options, string[] contextPaths)
        {
            string customContextPath = GetCustomContextPath(options);
            if (!string.IsNullOrEmpty(customContextPath))
            {
                //check the custom api context path
                if (contextPaths.Any(o => string.Equals(o, customContextPath, StringComparison.OrdinalIgnoreCase))) return true;
            }
            //check the default api context path
            foreach (string contextPath in contextPaths){
                // Adding a single leading slash lets "data_report/list" still match
                // "/data_report/".
                string path = "/" + options.Path.TrimStart('/');
                // This is a prefix match, so "/data_report/" matches "/data_report/list" but not
                // "/data_reports".
                if (path.StartsWith(contextPath, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
