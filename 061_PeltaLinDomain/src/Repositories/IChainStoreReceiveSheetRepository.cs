/*
 * Counts the chain-store receive sheets whose state matches the given string.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.Domain.Repositories
{
    public interface IChainStoreReceiveSheetRepository
    {
        int GetChainStoreReceiveSheetCountForState(string state);
    } 
}
