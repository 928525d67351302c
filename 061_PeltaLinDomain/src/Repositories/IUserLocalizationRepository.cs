/*
 * Reads user localization entries for one entity uid or for a set of entity uids.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
namespace PeltaLin.Domain.Repositories
{
    public interface IUserLocalizationRepository
    {
         IEnumerable<UserLocalization> GetUserLocalizationsByEntityUid(long entityUid);

        IEnumerable<UserLocalization> GetUserLocalizationsByEntityUids(IEnumerable<long> entityUids);
    }
}
