/*
 * Reads one self-take location by uid.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface ISelfTakeLocationRepository
    {
        SelfTakeLocation GetSelfTakeLocationByUid(long uid);
    }
}
