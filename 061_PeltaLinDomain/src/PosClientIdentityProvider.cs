/*
 * Supplies the current user and tenant. User id and account both return the current cashier's
 * JobNumber, and tenant id and account come from SecurityContext.Account; each is null when that
 * source is absent.
 */
namespace PeltaLin.Domain
{
    using PeltaLin.Domain.Objects;
    using PeltaLin.Infrastructure.Identity;

    public class PosClientIdentityProvider : IIdentityProvider
    {
        public string GetCurrentUserId()
        {
            var user = Cashier.Current?.JobNumber;
            return user;
        }

        public string GetCurrentAccount()
        {
            var user = Cashier.Current?.JobNumber;
            return user;
        }

        public string GetCurrentTenantId()
        {
            var user = SecurityContext.Account?.UserId;
            return user;
        }

        public string GetCurrentTenantAccount()
        {
            var user = SecurityContext.Account?.Account;

            return user;
        }
    }
}
