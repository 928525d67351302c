using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// 合作方 reads (held in no part; only what the label readers call).
    /// </summary>
    public interface IPartnerRepository
    {
        Partner GetPartnerByUId(long uid);
    }
}
