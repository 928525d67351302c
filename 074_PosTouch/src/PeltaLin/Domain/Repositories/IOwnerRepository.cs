/*
 * Declares owner account storage that also supports cache refresh through ICacheable. Most modify
 * calls change one field, while ModifyUser takes a whole Owner.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IOwnerRepository : ICacheable
    {
        /// <summary>
        /// refrshCache defaults to false when omitted.
        /// </summary>
        Owner Get(bool refrshCache = false);

        bool AddOwner(Owner owner);

        bool ModifyApplicationVersion(string account, string version);

        bool ModifyPassword(string account, string password);

        bool ModifyType(IndustryVersion industryVersion);

        bool ModifyUser(Owner user);

        bool ModifyAddress(string address, string account);
    }
}
