namespace PeltaLin.Infrastructure.Media.DirectShow
{
    /// <summary>
    /// A DirectShow media event code (EC_*), as the filter graph reports it.
    /// </summary>
    public enum EventCode
    {
    }
}
