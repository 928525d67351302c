namespace Xilium.CefGlue.PeltaLin
{
    /// <summary>
    /// Answers requests for http://localwebsite.peltalin.cn from the local web package (registered
    /// by CefWebApp).
    /// </summary>
    public class PeltaLinWebPackResourceHandler : CefResourceHandler
    {
    }
}
