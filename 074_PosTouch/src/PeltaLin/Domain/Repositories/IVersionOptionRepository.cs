/*
 * Declares reading a version option by its version number string and saving one as add-or-update.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IVersionOptionRepository
    {
        VersionOption GetByVersionNumber(string versionNumber);

        bool AddOrUpdateVersionOption(VersionOption versionOption);
    }
}
