namespace Xilium.CefGlue.PeltaLin
{
    /// <summary>
    /// Answers requests for http://localstore.peltalin.cn (registered by CefWebApp).
    /// </summary>
    public class PeltaLinLocalResourceHandler : CefResourceHandler
    {
    }
}
