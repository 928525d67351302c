/*
 * Converts sync query parameters to JSON text through JsonHelper and reads them back. Only Long is
 * treated specially on reading; every other type code is read as a string.
 */
using cn.dalrerio.peltalin.sync.configuration;
using PeltaLin.Infrastructure.Data;
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Sync框架参数处理
    /// </summary>
    public class SyncJsonParameterConverter : cn.dalrerio.peltalin.sync.configuration.ParameterConverter
    {
        /// <summary>
        /// 转化成Json字符
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public string convertToString(object parameter)
        {
            return PeltaLin.Infrastructure.Data.JsonHelper.ToJson(parameter);
        }

        /// <summary>
        /// 返回object
        /// </summary>
        /// <param name="value"></param>
        /// <param name="typeCode"></param>
        /// <returns></returns>
        public object convertToObject(string value, string typeCode)
        {
            // Null or empty text yields null without any parsing, whatever the typeCode.
            if (value == null || value.Length == 0)
            {
                return null;
            }

            // Matches Long in any letter case, so long or LONG both yield a nullable long.
            if (string.Equals("Long", typeCode, StringComparison.OrdinalIgnoreCase))
            {
                return PeltaLin.Infrastructure.Data.JsonHelper.ToObject<long?>(value);
            }

            return PeltaLin.Infrastructure.Data.JsonHelper.ToObject<string>(value);
        }
    }
}
