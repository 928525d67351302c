namespace FenlaTra.Net
{
    /// <summary>
    /// An exception that adds its own text to the error trace written by NetUtils.
    /// </summary>
    public interface IExceptionLogger
    {
        string OtherInfo { get; }
    }
}
