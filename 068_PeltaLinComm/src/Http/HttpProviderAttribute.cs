/*
 * Marks a handler class with a URL prefix. Init scans the instance's public and non-public
 * instance methods for HttpMethodAttribute and binds each one to this provider. FindMethod matches
 * request segments by taking the provider routes as a prefix and requiring the remaining segments
 * to equal one method's routes exactly.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Comm.Http
{
    /// <summary>
    /// Http提供程序类（具体的http resuful api提供者类，遵循之定义的代码规范的话可以形成精细的服务定义和格式控制）
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class HttpProviderAttribute : Attribute
    {
  
        //Http响应提供者实例
        private object instance;
        //具体方法属性实例，一个handler对应的各个函数，表明要处理的URL的参数含义
        private List<HttpMethodAttribute> methods; 

        //提供者处理的URL体系，路由函数的进行次要依据
        private string url;
        /// <summary>
        /// This is a lazy cache of Url split on '/', with empty entries removed.
        /// </summary>
        private string[] routes;
        public HttpProviderAttribute(string url)
        {
            this.url = url;
        }
        public string Url
        {
            get { return this.url; }
        }
        public string[] Routes
        {
            get
            {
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

        /// <summary>
        /// Because of AllowMultiple, one method can carry several attributes, and each becomes its
        /// own endpoint bound to the same MethodInfo. Calling Init again replaces the method list.
        /// </summary>
        internal void Init(object instance)
        {
            this.instance = instance;
            var methods = instance.GetType().GetMethods(System.Reflection.BindingFlags.Instance
                                                        | System.Reflection.BindingFlags.Public
                                                        | System.Reflection.BindingFlags.NonPublic
                                                        | System.Reflection.BindingFlags.InvokeMethod);
            List<HttpMethodAttribute> lst = new List<HttpMethodAttribute>();
            foreach (System.Reflection.MethodInfo method in methods)
            {
                object[] arrs = method.GetCustomAttributes(typeof(HttpMethodAttribute), true);
                if (arrs != null)
                {
                    foreach (HttpMethodAttribute attr in arrs)
                    {
                        attr.Init(this, method);
                        lst.Add(attr);
                    }
                }
            }
            this.methods = lst;
        }

        /// <summary>
        /// Example: provider "api/user" with parts ["api","user","list"] gives a prefix length of 2
        /// and 1 remaining segment, so it matches a method whose routes are ["list"]. The first
        /// method in list order that matches wins. ignoreMethod skips the verb check. A method set
        /// to None accepts any verb, and otherwise its flags must overlap args.Method.
        /// </summary>
        internal HttpMethodAttribute FindMethod(string[] urlParts, HttpInvokeArgs args, bool ignoreMethod)
        {
            int length=this.Routes.Length;
            if (urlParts.Length >= length)
            {
                bool find = true;
                for (int i = 0; i < length; i++)
                {
                    if (!SysUtils.EqualString(urlParts[i], this.Routes[i]))
                    {
                        find = false;
                        break;
                    }
                }
                if (find)
                {
                    // Counts the segments left after the provider prefix. A method matches only
                    // when its route has exactly this many parts.
                    int urlPatten = urlParts.Length - length;
                    foreach (HttpMethodAttribute method in this.methods)
                    {
                        if (method.Routes.Length == urlPatten)
                        {
                            find = true;
                            for (int i = 0; i < urlPatten; i++)
                            {
                                if (!SysUtils.EqualString(urlParts[length + i], method.Routes[i]))
                                {
                                    find = false;
                                    break;
                                }
                            }
                            if (find)
                            {//不忽略方法或者方法匹配时才能返回
                                if (ignoreMethod || method.Method == HttpMethodType.None || (method.Method & args.Method) != 0)
                                {
                                    return method;
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }


        internal object Instance
        {
            get { return instance; }
        }
    }
}
