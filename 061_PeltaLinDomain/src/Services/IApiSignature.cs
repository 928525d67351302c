/*
 * Declares a single void call that applies a signature to the given StoreApiRequestSettings.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// Api 签名
    /// </summary>
    public interface IApiSignature
    {
        void DoSignature(StoreApiRequestSettings requestSetting);
    }
}
