/*
 * One add method for ActivatePrepaidCardList rows, reporting success as bool.
 */
using System.Data.SQLite;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IActivatePrepaidCardListRepository
    {
        bool AddActivatePrepaidCardList(ActivatePrepaidCardList model);
    }
}
