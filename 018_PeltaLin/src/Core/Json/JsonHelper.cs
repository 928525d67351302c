/*
 * Wraps Newtonsoft.Json with this code's defaults. Serialization drops nulls, ignores reference
 * loops, writes dates with milliseconds and never throws. Deserialization turns empty text and the
 * literal null into default(T). With its built-in settings it marks per-member errors as handled,
 * so bad members are skipped instead of failing the whole read.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;



using PeltaLin.Core;
using PeltaLin.Core.SmHelpers;

namespace PeltaLin.Core.Json
{
    public static partial class JsonHelper
    {
        /// <summary>
        /// One settings instance is shared by every ToJson call that passes no settings of its own.
        /// </summary>
        private static readonly JsonSerializerSettings ignoreNullJsonSerializerSettings = GetDefualtJsonSerializerSettings();

        public static string ToJson<T>(T t, JsonSerializerSettings settings = null)
        {
            // Any serializer exception leaves the empty string as the result.
            string json = "";
            try
            {
                json = JsonConvert.SerializeObject(t, settings ?? ignoreNullJsonSerializerSettings);
            }
            catch (Exception ex)
            {
            }

            return json;
        }

        public static JsonSerializerSettings GetDefualtJsonSerializerSettings()
        {
            var jsonSerializerSettings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,//忽略空值
                Formatting = Newtonsoft.Json.Formatting.None,//Indented自动增加缩进
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,//解决自引用的循环问题
                Converters = new List<JsonConverter> { new IsoDateTimeConverter()
            {
                // Millisecond precision on a 24-hour clock, with no time zone part.
                DateTimeFormat = "yyyy-MM-dd HH:mm:ss.fff"
            }}
            };

            return jsonSerializerSettings;
        }

        public static T ToObject<T>(string value, JsonSerializerSettings settings = null)
        {
            try
            {
                // Caller-supplied settings replace the error-swallowing defaults entirely.
                // Exceptions that still escape are rethrown.
                return (!string.IsNullOrEmpty(value) && value != "null") ? JsonConvert.DeserializeObject<T>(value, settings ?? new JsonSerializerSettings
                {
                    Error = (_, args) => { args.ErrorContext.Handled = true; }
                    ,
                    Converters = { new IsoDateTimeConverter() }
                }) : default;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public static T ToObjectOrDefault<T>(string value, JsonSerializerSettings settings = null)
        {
            try
            {
                // Same as ToObject, except that any exception yields default(T) instead of
                // propagating.
                return (!string.IsNullOrEmpty(value) && value != "null") ?
              JsonConvert.DeserializeObject<T>(value, settings ?? new JsonSerializerSettings
              {
                  Error = (_, args) => { args.ErrorContext.Handled = true; }
                  ,
                  Converters = { new IsoDateTimeConverter() }
              }) : default;
            }
            catch (Exception ex)
            {
                return default;
            }
            
        }
    }
}
