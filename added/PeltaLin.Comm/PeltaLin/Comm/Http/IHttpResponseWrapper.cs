namespace PeltaLin.Comm.Http
{
    /// <summary>
    /// Wraps the host's response object; HttpContextWrapper's inner HttpResponseWrapper implements it.
    /// </summary>
    public interface IHttpResponseWrapper
    {
    }
}
