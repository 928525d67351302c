/*
 * Answers identity queries by reading four properties of the IdentityContext passed to the
 * constructor, which must not be null. Only the reference is kept, so later property changes on
 * that object show up in every getter.
 */
using PeltaLin.Infrastructure.Identity;

namespace PeltaLin.Infrastructure.Identity
{
    public class DefaultIdentityProvider : IIdentityProvider
    {
        private readonly IdentityContext _identityContext;

        public DefaultIdentityProvider(IdentityContext identityContext)
        {
            _identityContext = identityContext ?? throw new System.ArgumentNullException(nameof(identityContext));
        }

        public string GetCurrentAccount()
        {
            return _identityContext.Account;
        }

        public string GetCurrentUserId()
        {
            return _identityContext.UserId;
        }

        public string GetCurrentTenantId()
        {
            return _identityContext.TenantId;
        }

        public string GetCurrentTenantAccount()
        {
            return _identityContext.TenantAccount;
        }
    }
}
