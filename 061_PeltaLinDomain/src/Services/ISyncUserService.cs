/*
 * Declares a single parameterless call that requests an account check.
 */
namespace PeltaLin.Domain.Services {
    public interface ISyncUserService {
        void RequestCheckAccount ();
    }
}
