/*
 * String result whose Read returns the body as an untyped object.
 */
using PeltaLin.Infrastructure.Net.Http;

namespace PeltaLin.Infrastructure.Net.Http.Interfaces
{
    public interface IHttpJsonResult : IHttpStringResult
    {
        object Read();
    }
}
