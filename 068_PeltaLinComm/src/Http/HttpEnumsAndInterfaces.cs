/*
 * Declares the HTTP verb, body-parse, parameter-source and result-type enumerations, plus
 * contracts for wrapping a request context, reporting controller outcomes and reading one
 * parameter value. HttpMethodType and HttpBodyParseFlag are bit flags. HttpParamType names where a
 * parameter's value comes from, and HttpParamAttribute maps each of those sources to a read on
 * HttpInvokeArgs.
 */
using PeltaLin.Comm.Serialize;
using PeltaLin.Comm.Threading;
using System;
using System.ComponentModel;
using System.IO;
using System.Net.NetworkInformation;
using System.Web;

namespace PeltaLin.Comm.Http {
    /// <summary>
    /// Each verb owns one bit, so a set of allowed verbs is an OR, e.g. Get | Post = 0x5; Unknown
    /// sits in a high bit well apart from them.
    /// </summary>
    [Flags]
    public enum HttpMethodType {
        None = 0,
        Get = 0x1,
        Head = 0x2,
        Post = 0x4,
        Put = 0x8,
        Delete = 0x10,
        Connect = 0x20,
        Options = 0x40,
        Trace = 0x80,
        Patch = 0x100,
        Unknown = 0x10000000,
    }
    [Flags]
    internal enum HttpBodyParseFlag {
        None = 0,
        String = 0x1,
        Json = 0x2,
        JsonField = 0x4,
        Form = 0x8
    }
    public enum HttpParamType {
        /// <summary>
        /// 默认
        /// </summary>
        Default,
        /// <summary>
        /// 消息体字符串
        /// </summary>
        BodyString,
        /// <summary>
        /// 消息体JSON
        /// </summary>
        BodyJson,
        /// <summary>
        /// 消息体JSON字段
        /// </summary>
        BodyJsonField,
        /// <summary>
        /// 消息体Form
        /// </summary>
        [Description("application/x-www-form-urlencoded")]
        BodyForm,
        /// <summary>
        /// URL参数字段
        /// </summary>
        QueryString,
        /// <summary>
        /// 头部字段
        /// </summary>
        Header
    }
    /// <summary>
    /// Default sits at -1 so that None keeps zero and Stream, Html and Json follow as 1, 2 and 3.
    /// </summary>
    public enum HttpResultType {
        /// <summary>
        /// 默认
        /// </summary>
        Default = -1,
        /// <summary>
        /// 无类型
        /// </summary>
        None = 0,
        /// <summary>
        /// 流数据
        /// </summary>
        Stream,
        /// <summary>
        /// HTML
        /// </summary>
        Html,
        /// <summary>
        /// JSON
        /// </summary>
        Json
    }
    /// <summary>
    /// Instance, Request and Response are untyped objects that callers cast, as HttpParamAttribute
    /// casts Request to HttpListenerRequest to read headers.
    /// </summary>
    public interface IHttpContextWrapper {
        String HttpMethod { get; }
        String RequestUrlQuery { get; }
        String ReadStringRequestBody();
        /// <summary>
        /// 读取请求体的JSON方法
        /// </summary>
        Object ReadJsonRequestBody(JsonSerializeOptions options);

        Object Instance { get; }
        /// <summary>
        /// 请求对象
        /// </summary>
        Object Request { get; }
        /// <summary>
        /// 响应对象
        /// </summary>
        Object Response { get; }
    }
    public interface IHttpController {
        Boolean AfterProcessFail(HttpInvokeArgs args);
        void AfterProcessSuccess(HttpInvokeArgs args);
    }
    public interface IHttpParamReader {
        Object GetParamValue(HttpInvokeArgs args);
    }
}
