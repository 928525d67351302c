using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace PeltaLin.Infrastructure.Utilities
{
    /// <summary>
    /// Uploads to UPYUN cloud storage with an authorization the store server signed for the file's
    /// MD5 and a GMT date.
    /// </summary>
    public static class UpyunUtils
    {
        /// <summary>
        /// Lower-case hex MD5 of the bytes, as UPYUN's Content-MD5 header takes it.
        /// </summary>
        public static string GetFileMD5(byte[] bytes)
        {
            using (var md5 = MD5.Create())
            {
                var builder = new StringBuilder(32);
                foreach (byte b in md5.ComputeHash(bytes))
                {
                    builder.Append(b.ToString("x2"));
                }
                return builder.ToString();
            }
        }

        /// <summary>
        /// POSTs the rest of the stream to uploadUrl with the signed Authorization and Date headers
        /// and its Content-MD5. True when the server answers 2xx; on a failure false is returned,
        /// or the exception is thrown when throwOnError.
        /// </summary>
        public static bool UploadFile(Stream stream, string uploadUrl, string authorization, string gmtDate, bool throwOnError = false)
        {
            try
            {
                byte[] body;
                using (var buffer = new MemoryStream())
                {
                    stream.CopyTo(buffer);
                    body = buffer.ToArray();
                }
                var request = (HttpWebRequest)WebRequest.Create(uploadUrl);
                request.Method = "POST";
                request.Headers["Authorization"] = authorization;
                request.Date = DateTime.Parse(gmtDate, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
                request.Headers["Content-MD5"] = GetFileMD5(body);
                request.ContentLength = body.Length;
                using (Stream requestStream = request.GetRequestStream())
                {
                    requestStream.Write(body, 0, body.Length);
                }
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    return (int)response.StatusCode >= 200 && (int)response.StatusCode < 300;
                }
            }
            catch (Exception) when (!throwOnError)
            {
                return false;
            }
        }
    }
}
