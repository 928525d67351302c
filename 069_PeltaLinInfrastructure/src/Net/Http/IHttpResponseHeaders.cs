using System.Collections.Generic;

namespace PeltaLin.Infrastructure.Net.Http
{
    public interface IHttpResponseHeaders
    {
        /// <summary>
        /// GetHeader returns an empty string for a missing header. Use TryGetHeader to tell an
        /// absent header from an empty one.
        /// </summary>
        IDictionary<string,string> Headers { get; }

        /// <summary>
        /// 获取指定请求头的字符串，不存在时返回空字符串。
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        string GetHeader(string name);

        /// <summary>
        /// 尝试获取指定请求头的字符串，存在返回true，不存在的返回false。
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        bool TryGetHeader(string name, out string value);
    }
}
