/*
 * Result whose body is kept as raw text, decoded with a settable Encoding.
 */
using System.Text;

namespace PeltaLin.Infrastructure.Net.Http
{
    public interface IHttpStringResult : IHttpResult
    {
        Encoding Encoding { get; set; }

        string RawText { get; }
    }
}
