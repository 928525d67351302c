namespace PeltaLin.Comm.Http
{
    /// <summary>
    /// Wraps the host's request object; HttpContextWrapper's inner HttpRequestWrapper implements it.
    /// </summary>
    public interface IHttpRequestWrapper
    {
    }
}
