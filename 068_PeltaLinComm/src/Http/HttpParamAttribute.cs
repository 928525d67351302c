/*
 * Marks a handler parameter with the name and source of its HTTP value and reads that value from
 * HttpInvokeArgs. Init must run before GetParamValue: it keeps the ParameterInfo, falls back to
 * the parameter's own name and settles a Default source. GetParamValue then fetches the raw value
 * and converts it to the parameter type.
 */
using PeltaLin.Comm.Http;
using System;

namespace PeltaLin.Comm.Http {
    [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false)]
    public class HttpParamAttribute : Attribute, IHttpParamReader {
        System.Reflection.ParameterInfo paramInfo;

        public String Name { get; set; }

        public HttpParamType ParamType { get; set; }

        internal void Init(System.Reflection.ParameterInfo paramInfo, HttpParamType defaultType) {
            this.paramInfo = paramInfo;
            if (String.IsNullOrEmpty(Name))
                Name = paramInfo.Name;
            if (ParamType == HttpParamType.Default) {
                if (defaultType != HttpParamType.Default) {
                    ParamType = defaultType;
                }
                else {
                    // When neither the attribute nor the caller gives a source, a String parameter
                    // takes the whole body text and any other type is parsed from body JSON.
                    if (paramInfo.ParameterType == typeof(String))
                        ParamType = HttpParamType.BodyString;
                    else ParamType = HttpParamType.BodyJson;
                }
            }
        }

        object IHttpParamReader.GetParamValue(HttpInvokeArgs args) {
            object pval = null;
            bool convert = true;
            switch (ParamType) {
                // A source with no case, such as Default, returns null without conversion.
                default:
                    convert = false;
                    break;
                case HttpParamType.Header:
                    // Headers are found only when Request is an HttpListenerRequest; otherwise
                    // pval stays null.
                    pval = (args.Context.Request as System.Net.HttpListenerRequest)?.Headers[Name];
                    break;
                case HttpParamType.QueryString:
                    pval = args.GetQueryString(Name);
                    break;
                case HttpParamType.BodyString:
                    pval = args.GetBodyString();
                    break;
                case HttpParamType.BodyJson:
                    pval = args.GetBodyJson(paramInfo.ParameterType);
                    break;
                case HttpParamType.BodyJsonField:
                    pval = args.GetBodyJsonField(Name);
                    break;
                case HttpParamType.BodyForm:
                    pval = args.GetBodyFormValue(Name);
                    break;
            }
            if (convert) {
                pval = SysUtils.ConvertValue(pval, paramInfo.ParameterType, false, false, null);
            }
            return pval;
        }
    }
}
