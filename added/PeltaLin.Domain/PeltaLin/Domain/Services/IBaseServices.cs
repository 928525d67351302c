namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// Base of the services that call the store's remote APIs.
    /// </summary>
    public interface IBaseServices
    {
    }
}
