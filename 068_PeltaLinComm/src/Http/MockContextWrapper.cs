/*
 * Supplies an in-memory HTTP context for HttpServer.MockRequest. The method always reads as
 * "POST", the body is the given string, and Instance, Request and Response are null, so
 * HttpListener-typed handler parameters receive null.
 */
using PeltaLin.Comm.Serialize;
using System;
using System.Runtime.CompilerServices;

namespace PeltaLin.Comm.Http
{
    public class MockContextWrapper : IHttpContextWrapper
    {
        private string url; 
        private string content;

        public MockContextWrapper(string url, string content)
        {
            this.url = url;
            this.content = content;
        }

        public string HttpMethod
        {
            get
            {
                return "POST";
            }
        }

        public string RequestUrlQuery
        {
            get
            {
                // The text after the last '?' is returned without the '?', e.g. "a?b=1" gives
                // "b=1". A url with no '?' gives an empty string.
                int pos = url.LastIndexOf('?');
                if (pos>=0)
                {
                    return url.Substring(pos+1);
                }
                return string.Empty;
            }
        }

        public object Instance
        {
            get
            {
                return null;
            }
        }

        public object Request
        {
            get
            {
                return null;
            }
        }

        public object Response
        {
            get
            {
                return null;
            }
        }

        public object ReadJsonRequestBody(Serialize.JsonSerializeOptions options)
        {
            // The body string is parsed on every call, so several readers can each read it.
            return JsonSerializer.Deserialize(this.content, options);
        }

        public string ReadStringRequestBody()
        {
            return this.content;
        }
    }
}
