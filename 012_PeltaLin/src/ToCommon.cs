/*
 * Response envelopes for the API calls. ApiResult carries the status, message text, error code and
 * server time, and ApiResult<T> adds a payload; JavaPager describes one page of a paged result.
 * The generic factories build local success and error results in the same shape as deserialised
 * server responses.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;

using PeltaLin.WinClient.Common;
using Newtonsoft.Json;
using System.Linq;

using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Web;
using Microsoft.Win32;
using System.Resources;
using System.Web.Security;
using System.Security.AccessControl;

namespace PeltaLin
{
    /// <summary>
    /// API请求的结果
    /// </summary>
    [Serializable]
    internal class ApiResult
    {
        /// <summary>
        /// 请求结果状态类型
        /// </summary>
        public ResponseStatus Status { get; set; }

        /// <summary>
        /// 响应信息
        /// </summary>
        public string Message { get { return errorMsg; } set { errorMsg = value; } }

        /// <summary>
        /// 异常信息
        /// </summary>
        public string ErrorMsg { get { return errorMsg; } set { errorMsg = value; } }

        /// <summary>
        /// Message and ErrorMsg both read and write this one field, so a response using either JSON
        /// name fills both properties, and setting one overwrites the other.
        /// </summary>
        private string errorMsg;
        /// <summary>
        /// 响应消息字段集合
        /// </summary>
        public string[] Messages { get; set; }

        /// <summary>
        /// 错误码
        /// </summary>
        public int? ErrorCode { get; set; }

        /// <summary>
        /// API 服务器返回的时间
        /// </summary>
        public DateTime? serverTime { get; set; }

        /// <summary>
        /// Builds user-facing error text, as AreaDomainServices does when a request fails.
        /// </summary>
        public string GetMessage()
        {
            StringBuilder sb = new StringBuilder();
            if (!string.IsNullOrEmpty(this.Message))
            {
                sb.Append(Message);
                sb.Append(";");
            }

            if (this.Messages != null && this.Messages.Length > 0)
            {
                sb.Append(string.Join(";", this.Messages));
            }

            // For example, Message "A" with Messages ["B","C"] gives "A;B;C", and Message "A"
            // alone gives "A" because the trailing separator is trimmed. Semicolons at the end of
            // the messages themselves are trimmed too, and with no text at all the result is
            // empty.
            return sb.ToString().TrimEnd(';');
        }
    }

    /// <summary>
    /// API请求的结果<T>类型
    /// </summary>
    /// <typeparam name="TResult">返回值类型</typeparam>
    [Serializable]
    internal class ApiResult<TResult> : ApiResult
    {
        /// <summary>
        /// Result and Data share this field, so either JSON name fills the payload; if both appear,
        /// whichever is set last wins.
        /// </summary>
        private TResult data;
        /// <summary>
        /// 响应结果(老版字段兼容，仍然可使用，之前此字段仍按默认出现)
        /// </summary>
        public TResult Result { get { return data; } set { data = value; } }

        /// <summary>
        /// 响应结果
        /// </summary>
        public TResult Data { get { return data; } set { data = value; } }

        /// <summary>
        /// 表示响应成功(检查Status状态)
        /// </summary>
        /// <param name="result">响应结果内容</param>
        /// <param name="msg">信息</param>
        /// <returns></returns>
        public static ApiResult<TResult> Success(TResult result, string msg = null)
        {
            // Leaves ErrorCode, Messages and serverTime null.
            return new ApiResult<TResult>
            {
                Message = msg,
                Status = ResponseStatus.Success,
                Data = result
            };
        }

        /// <summary>
        /// 表示错误(检查Status状态)
        /// </summary>
        /// <param name="msg">消息</param>
        /// <returns>错误ApiResult</returns>
        public static ApiResult<TResult> Error(string msg)
        {
            // Data stays default(TResult), so callers should check Status before reading it.
            return new ApiResult<TResult>
            {
                Message = msg,
                Status = ResponseStatus.Error
            };
        }

        /// <summary>
        /// 创建一个自定义ApiResult
        /// </summary>
        /// <param name="status">ApiResult状态</param>
        /// <param name="msg">消息</param>
        /// <returns>ApiResult</returns>
        public static ApiResult<TResult> CreateApiResult(ResponseStatus status, string msg)
        {
            // Unlike Success, this factory takes no payload, so Data stays default even for a
            // Success status.
            return new ApiResult<TResult>
            {
                Message = msg,
                Status = status
            };
        }
    }

    /// <summary>
    /// Java API 分页、排序对象
    /// </summary>
    /// <typeparam name="TResultItem"></typeparam>
    public class JavaPager<TResultItem>
    {
        /// <summary>
        /// 当前页
        /// </summary>
        public int currPage { get; set; }
        /// <summary>
        /// 每页记录数
        /// </summary>
        public int pageSize { get; set; }
        /// <summary>
        /// 结果集
        /// </summary>
        public IEnumerable<TResultItem> result { get; set; }
        /// <summary>
        /// 总记录数
        /// </summary>
        public int totalSize { get; set; }
    }
}
