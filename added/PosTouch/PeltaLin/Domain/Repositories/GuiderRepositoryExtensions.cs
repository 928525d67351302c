using System.Linq;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// The guider position of one uid, for the till's hairdresser guider tiles (GuiderControl),
    /// which show the position names of a guider's commissions. Read from the repository's list of
    /// positions.
    /// </summary>
    public static class GuiderRepositoryExtensions
    {
        /// <summary>The position of the uid, or null when there is none.</summary>
        public static GuiderPosition GetGuiderPositionByUid(this IGuiderRepository repository, long uid)
        {
            return repository.GetGuiderPositionAll()?.FirstOrDefault(T => T != null && T.uid == uid);
        }
    }
}
