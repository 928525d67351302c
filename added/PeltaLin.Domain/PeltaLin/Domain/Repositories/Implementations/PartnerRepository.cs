using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>合作方 (table partner): the one the label prints' supplier fields fall back to; null when there is none.</summary>
    public class PartnerRepository : IPartnerRepository
    {
        public Partner GetPartnerByUId(long uid)
        {
            return PosDbRows.Query<Partner>("SELECT uid, name FROM partner WHERE uid = @uid", new SQLiteParameter("@uid", uid)).FirstOrDefault();
        }
    }
}
