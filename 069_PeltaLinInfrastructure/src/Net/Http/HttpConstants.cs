/*
 * Groups the configuration key names of the HTTP component under HttpConstants.Setting.Keys, with
 * no state or logic attached.
 */
namespace PeltaLin.Infrastructure.Net.Http
{
    /// <summary>
    /// The enum members take the implicit values 0 to 3 in declaration order, so inserting or
    /// reordering members changes their numeric values.
    /// </summary>
    public class HttpConstants
    {
        /// <summary>
        /// http请求组件设置
        /// </summary>
        public class Setting
        {
            /// <summary>
            /// 设置 key。
            /// </summary>
            public enum Keys
            {
                /// <summary>
                /// 自定义上下文路径
                /// </summary>
                CustomContextPath,
                /// <summary>
                /// 自定义签名令牌
                /// </summary>
                CustomSignatureToken,
                /// <summary>
                /// web异常时自动切换到下一个区域域名
                /// </summary>
                WebExceptionAutoNextAreaDomain,
                /// <summary>
                /// 请求头自动UrlEncode
                /// </summary>
                AutoUrlEncodeForHeaders,
            }
        }
    }
}
