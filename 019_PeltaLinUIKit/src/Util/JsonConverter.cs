/*
 * Converts between objects and UTF-8 JSON text with DataContractJsonSerializer and reports failure
 * by returning null. Serialization errors are logged through Logger, while deserialization errors
 * are silently swallowed.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using PeltaLin.UIKit.Common;

namespace PeltaLin.UIKit.Util
{
    /// <summary>
    /// JSON简易转换器
    /// </summary>
    internal static class JsonConverter
    {
        /// <summary>
        /// 将对象转换为JSON字符串
        /// </summary>
        public static string ConvertObjToJson<T>(T obj) where T : class
        {
            var serializer = new DataContractJsonSerializer(typeof(T));
            try
            {
                using (var ms = new MemoryStream())
                {
                    serializer.WriteObject(ms, obj);
                    // ToArray copies the written bytes, which are decoded as UTF-8, the encoding
                    // the serializer writes by default.
                    return Encoding.UTF8.GetString(ms.ToArray());
                }
            }
            catch (Exception ex)
            {
                Logger.ErrorAsync(ex);
                return null;
            }
        }

        /// <summary>
        /// Json字符串转为对象
        /// </summary>
        public static T JsonDeserialize<T>(string jsonStr) where T : class
        {
            var serializer = new DataContractJsonSerializer(typeof(T));
            try
            {
                // A null string throws inside the try and so also yields null, as does JSON whose
                // result is not a T.
                using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(jsonStr)))
                {
                    return serializer.ReadObject(ms) as T;
                }

            }
            catch
            {
                return null;
            }
        }
    }
}
