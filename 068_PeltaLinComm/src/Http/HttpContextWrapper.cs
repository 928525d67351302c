/*
 * Adapts an HttpListenerContext to IHttpContextWrapper so dispatch code can read the method, query
 * and body without touching HttpListener directly. Instance hands back the raw context, which
 * HttpMethodAttribute uses to fill HttpListener-typed handler parameters.
 */
using PeltaLin.Comm.Serialize;
using System.IO;
using System.Net;
using System.Text;

namespace PeltaLin.Comm.Http
{
    public class HttpContextWrapper:IHttpContextWrapper
    {
        private HttpListenerContext context;

        public HttpContextWrapper(HttpListenerContext context)
        {
            this.context = context;
        }
        public string HttpMethod
        {
            get
            {
                return context.Request.HttpMethod;
            }
        }

        public string RequestUrlQuery
        {
            get
            {
                // Uri.Query includes the leading '?', e.g. "?id=1".
                return context.Request.Url.Query;
            }
        }

        public object Instance
        {
            get
            {
                return this.context;
            }
        }

        public object Request
        {
            get
            {
                return context.Request;
            }
        }

        public object Response
        {
            get
            {
                return context.Response;
            }
        }

        public object ReadJsonRequestBody(JsonSerializeOptions options)
        {
            // Deserialises JSON straight from the request input stream, so the body can only be
            // read once.
            return JsonSerializer.Deserialize(context.Request.InputStream, options);
        }

        public string ReadStringRequestBody()
        {
            // Decodes the whole body as UTF-8 whatever charset the request declares. Disposing the
            // reader also closes the input stream.
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        private class HttpRequestWrapper : IHttpRequestWrapper
        {
            private HttpListenerRequest request;
            public HttpRequestWrapper(HttpListenerRequest request)
            {
                this.request = request;
            }
        }

        private class HttpResponseWrapper : IHttpResponseWrapper
        {
            private HttpListenerResponse response;
            public HttpResponseWrapper(HttpListenerResponse response)
            {
                this.response = response;
            }
        }
    }
}
