/*
 * Request content that also exposes the object it was built from.
 */
using PeltaLin.Infrastructure.Net.Http;

namespace PeltaLin.Infrastructure.Net.Http.Interfaces
{
    public interface IHttpJsonContent : IHttpContent
    {
        object Data { get; }
    }
}
