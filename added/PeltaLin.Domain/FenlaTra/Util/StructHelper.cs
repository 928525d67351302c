/*
 * Holds the JSON and time helpers used with packet bodies. BytesToObject decodes UTF-8 bytes with
 * the shared JsonHelper.Settings, ToJson encodes with the same settings, and DateTimeUtil converts
 * between UTC times and whole Unix seconds.
 */
using System;
using System.Text;
using Newtonsoft.Json;

namespace FenlaTra.Util
{
    /// <summary>
    /// Request and response objects travel as UTF-8 JSON.
    /// </summary>
    public static class StructHelper
    {
        /// <summary>
        /// Returns null when the bytes are missing or are not JSON of T.
        /// </summary>
        public static T BytesToObject<T>(byte[] bytes) where T : class
        {
            // Missing or empty input returns null without logging; only a failed parse is logged.
            if (bytes == null || bytes.Length == 0)
            {
                return null;
            }
            try
            {
                return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(bytes), JsonHelper.Settings);
            }
            catch (Exception ex)
            {
                PeltaLin.LogHelper.LogError("BytesToObject " + typeof(T).Name, ex);
                return null;
            }
        }
    }

    public static class JsonHelper
    {
        /// <summary>
        /// ToJson and BytesToObject share this one settings object, so any change to it affects
        /// encoding and decoding alike.
        /// </summary>
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings();

        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj, Settings);
        }
    }

    public static class DateTimeUtil
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static DateTime TimeStampToDateTime(int timeStamp)
        {
            // For example, 86400 gives 1970-01-02 00:00 UTC.
            return Epoch.AddSeconds(timeStamp);
        }

        public static int DateTimeToTimeStamp(DateTime utc)
        {
            // The subtraction ignores Kind, so a local time is counted as if it were UTC.
            // Fractions of a second are cut off by the cast.
            return (int)(utc - Epoch).TotalSeconds;
        }
    }
}
