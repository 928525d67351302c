/*
 * Declares add, modify, delete-by-user-id and a read of the user option, plus extended option
 * info. It also carries the ICacheable contract.
 */
namespace PeltaLin.Domain.Repositories
{
    using PeltaLin.Domain.Objects;
    using System.Collections.Generic;

    public interface IUserOptionRepository : ICacheable
    {
        bool Add(UserOption userOption);

        bool DeleteByUserId(long userId);

        bool Modify(UserOption userOption);

        UserOption Get();

        IEnumerable<UserOptionExt> GetAllUserOptionExtInfo();
    }
}
