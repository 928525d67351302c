/*
 * Marks a handler method and turns it into a callable endpoint. HttpProviderAttribute.Init calls
 * Init for each marked method, which fills in a default Url, builds one reader per parameter,
 * derives body-parse flags and derives the result type from the return type. At request time
 * AssignToInvokeArgs copies the flags into HttpInvokeArgs. Invoke then collects every parameter
 * value through its reader and calls the method on the provider instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;

namespace PeltaLin.Comm.Http
{
    //在正常调用过程中渠道关键作用的类定义，deal with特征属性定义，个性化处理部分都需要继承于此来进行提供者属性
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class HttpMethodAttribute : Attribute
    {
        #region 参数读取器定义
        /// <summary>
        /// Fills parameters of type HttpListenerContext, HttpListenerRequest, HttpListenerResponse
        /// or HttpMethodType from the invoke arguments. Init uses it only for parameters without an
        /// HttpParamAttribute.
        /// </summary>
        private class ObjectReader : IHttpParamReader
        {
            #region 类型定义
            private const int TYPE_Context = 1;
            private const int TYPE_Request = 2;
            private const int TYPE_Response = 3;
            private const int TYPE_MethodType = 4;
            #endregion

            private int type;

            private ObjectReader(int type)
            {
                this.type = type;
            }

            /// <summary>
            /// Returns null for any other type, which sends Init to the HttpParamAttribute path.
            /// </summary>
            public static ObjectReader CheckCreate(Type type)
            {
                int typeValue = 0;
                if (type == typeof(HttpListenerContext))
                {
                    typeValue = TYPE_Context;
                }
                else if (type == typeof(HttpListenerRequest))
                {
                    typeValue = TYPE_Request;
                }
                else if (type == typeof(HttpListenerResponse))
                {
                    typeValue = TYPE_Response;
                }
                else if (type == typeof(HttpMethodType))
                {
                    typeValue = TYPE_MethodType;
                }
                if (typeValue > 0)
                {
                    return new ObjectReader(typeValue);
                }
                else
                {
                    return null;
                }
            }

            public object GetParamValue(HttpInvokeArgs args)
            {
                // Instance is null for MockContextWrapper, so under MockRequest the context,
                // request and response parameters receive null. The method type still comes from
                // args.Method.
                HttpListenerContext httpContext = args.Context.Instance as HttpListenerContext;
                switch (this.type)
                {
                    case TYPE_Context:
                        return httpContext;
                    case TYPE_Request:
                        return httpContext?.Request;
                    case TYPE_Response:
                        return httpContext?.Response;
                    case TYPE_MethodType:
                        return args.Method;
                    default:
                        return null;
                }
            }
        }
        #endregion

        //真正 提供服务的类实例提供者，反射机制
        private HttpProviderAttribute provider;
        //真正提供服务的反射机制提供的反射类，他立足于provider，组织了服务传入参数解析、结果返回
        private MethodInfo methodInfo;
        /// <summary>
        /// Holds one reader per parameter in declaration order. It stays null until Init runs, and
        /// Invoke refuses to run while it is null.
        /// </summary>
        private IHttpParamReader[] paramInfos;//保存每个参数的读取器，为第三方提供者提供URL的具体参数封装依据
        private string url;
        private string[] routes;
        private HttpBodyParseFlag bodyParseFlag;
        /// <summary>
        /// Maps a JSON field name, ignoring case, to the target parameter type. It is null when no
        /// BodyJsonField parameter exists.
        /// </summary>
        private Dictionary<string, Type> bodyJsonFieldTypes;

        /// <summary>
        /// Default means "derive from the return type", which Init does.
        /// </summary>
        public HttpResultType ResultType
        {
            get;
            set;
        } = HttpResultType.Default;

        public HttpMethodAttribute()
        {

        }

        public HttpMethodAttribute(string url)
        {
            this.url = url;
        }
        public HttpProviderAttribute Provider
        {
            get { return this.provider; }
        }
        public string Url
        { 
            get { return this.url; }
            // Clearing routes makes the Routes getter split the new Url again.
            private set
            {
                this.url = value;
                //url发生改变时，对路由表进行重置，虽然目前没有记录
                this.routes = null;
            }
        }
        public HttpParamType ParamType
        {
            get;
            set;
        }
        public HttpMethodType Method
        {
            get;
            set;
        }
        public string[] Routes
        {
            get
            {
                // The split is cached. Example: "/api//list/" gives ["api","list"], and a null or
                // empty url gives an empty array.
                if (this.routes == null)
                {
                    if (string.IsNullOrEmpty(this.url))
                    {
                        this.routes = new string[0];
                    }
                    else
                    {
                        this.routes = this.url.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                    }
                }
                return this.routes;
            }
        }

        internal void AssignToInvokeArgs(HttpInvokeArgs invokeArgs)//UrlPara(Url)->Invoke_Args(Post)->url_paraInfo(Get)->invoke_arrayObjs
        {
            invokeArgs.MethodAttr = this;
            invokeArgs.InitParseFlag(this.bodyParseFlag, this.bodyJsonFieldTypes);
        }

        /// <summary>
        /// Can run again for the same instance, because it resets the body flags and field map
        /// before rebuilding them.
        /// </summary>
        internal void Init(HttpProviderAttribute provider, MethodInfo methodInfo)//历史数据初始化，在调用invoke的时候，fx会根据用户传递的调用参数将实参包装后进行控制的反射调用
        {
            this.provider = provider;
            this.methodInfo = methodInfo;
            if (this.url == null)
            {
                // A method with no url routes by its own name, e.g. method List becomes ["List"].
                // An empty-string url stays empty and matches no extra segments.
                this.Url = this.methodInfo.Name;
            }
            ParameterInfo[] paras = methodInfo.GetParameters();
            int len = paras.Length;
            IHttpParamReader[] readers = new IHttpParamReader[len];
            this.bodyParseFlag = HttpBodyParseFlag.None;
            this.bodyJsonFieldTypes = null;
            for (int i = 0; i < len; i++)
            {
                ParameterInfo para = paras[i];
                object[] arrs = para.GetCustomAttributes(typeof(HttpParamAttribute), true);
                // Only the first HttpParamAttribute on a parameter is used.
                HttpParamAttribute attr = (arrs == null || arrs.Length == 0) ? null : (HttpParamAttribute)arrs[0];
                IHttpParamReader reader = null;
                // An explicit attribute takes priority, so special-type detection only applies to
                // parameters without one.
                if (attr == null)
                {
                    reader = ObjectReader.CheckCreate(para.ParameterType);//对特殊类型参数的初始化和构造
                }
                if (reader == null)
                {
                    if (attr == null)
                    {
                        attr = new HttpParamAttribute();
                    }
                    // attr.Init receives the method's ParamType, which it can use when the
                    // parameter sets none of its own.
                    attr.Init(para, this.ParamType);

                    switch (attr.ParamType)
                    {
                        // String is added whenever the body is consumed in more than one way.
                        // Example: a BodyJsonField then a BodyJson gives JsonField, then
                        // String|JsonField|Json. Two BodyJsonField parameters stay JsonField
                        // alone, and two BodyJson parameters give String|Json. BodyForm always
                        // adds String.
                        case HttpParamType.BodyString:
                            this.bodyParseFlag |= HttpBodyParseFlag.String;
                            break;
                        case HttpParamType.BodyJson:
                            if (this.bodyParseFlag != HttpBodyParseFlag.None)
                            {
                                this.bodyParseFlag |= HttpBodyParseFlag.String;
                            }
                            this.bodyParseFlag |= HttpBodyParseFlag.Json;
                            break;
                        case HttpParamType.BodyJsonField:
                            if ((this.bodyParseFlag & ~HttpBodyParseFlag.JsonField) != HttpBodyParseFlag.None)
                            {
                                this.bodyParseFlag |= HttpBodyParseFlag.String;
                            }
                            this.bodyParseFlag |= HttpBodyParseFlag.JsonField;
                            if (this.bodyJsonFieldTypes == null)
                            {
                                this.bodyJsonFieldTypes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
                            }
                            // A repeated field name overwrites the earlier type.
                            this.bodyJsonFieldTypes[attr.Name] = para.ParameterType;
                            break;
                        case HttpParamType.BodyForm:
                            this.bodyParseFlag |= (HttpBodyParseFlag.String | HttpBodyParseFlag.Form);
                            break;
                    }
                    reader = attr;
                }
                readers[i] = reader;
            }
            this.paramInfos = readers;
            // The return type decides the result: void gives None, string gives Html, any Stream
            // type gives Stream, and everything else gives Json.
            if (this.ResultType == HttpResultType.Default)
            {
                Type type = methodInfo.ReturnType;
                if (type == typeof(void))
                {
                    this.ResultType = HttpResultType.None;
                }
                else if (type == typeof(string))//字符串的处理
                {
                    this.ResultType = HttpResultType.Html;
                }
                else if (typeof(Stream).IsAssignableFrom(type))//stream类型，音视频服务IP电话可以使用
                {
                    this.ResultType = HttpResultType.Stream;
                }
                else//默认是json类型
                {
                    this.ResultType = HttpResultType.Json;
                }
            }
        }

        //请求到达时，通过反射调用提供服务的方法
        public object Invoke(HttpInvokeArgs invokeArgs)
        {
            if (this.paramInfos == null)
            {
                throw new Exception("方法未初始化。");
            }

            int len = this.paramInfos.Length;
            object[] arrs = new object[len];
            // Readers run in parameter order against the same invokeArgs, so a body parsed once by
            // HttpInvokeArgs can serve several parameters.
            for (int i = 0; i < len; i++)
            {
                arrs[i] = this.paramInfos[i].GetParamValue(invokeArgs);//paramInfos.GettValue(URL参数)，一开始在init阶段验证和组装
            }
            // Reflection wraps any exception thrown by the handler in TargetInvocationException.
            return this.methodInfo.Invoke(this.provider.Instance, arrs);
        }
    }
}
