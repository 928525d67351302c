/*
 * Declares one write operation that stores an ActivatePrepaidCardList record and returns whether
 * it succeeded.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// 储值卡开卡明细仓储
    /// </summary>
    public interface IActivatePrepaidCardListRepository
    {
        bool AddActivatePrepaidCardList(ActivatePrepaidCardList model);
    }
}
