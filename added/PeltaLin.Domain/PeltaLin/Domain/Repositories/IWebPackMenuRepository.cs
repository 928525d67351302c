using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public partial interface IWebPackMenuRepository
    {
        /// <summary>
        /// The menu with the given uid, or null.
        /// </summary>
        WebPackMenu GetMenuByUId(long uid);
    }
}
