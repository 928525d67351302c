/*
 * Reads and changes the owner account: the owner and host owner, the application version (also in
 * a chosen database), password, industry type, user data and address.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Sqlite;

namespace PeltaLin.Domain.Repositories
{
    public interface IOwnerRepository : ICacheable
    {
        /// <summary>
        /// Both parameters are optional; by default the call neither asks for a cache refresh nor
        /// names a path.
        /// </summary>
        Owner Get(bool refrshCache = false, string specifiedPath = "");

        Owner GetHostOwner();

        bool AddOwner(Owner owner);

        bool ModifyApplicationVersion(string account, string version); 

        bool ModifyHostApplicationVersion(string account, string version,Databases db);

        bool ModifyPassword(string account, string password);

        bool ModifyType(IndustryVersion industryVersion);

        bool ModifyUser(Owner user);

        bool ModifyAddress(string address, string account);

    }
      
}
