/*
 * Binds the device's UID using an account and password.
 */
namespace PeltaLin.Domain.Services
{
    public interface IPosDeviceServices : IBaseServices
    {
        bool BindDeviceUid(string account, string password);
    }
}
