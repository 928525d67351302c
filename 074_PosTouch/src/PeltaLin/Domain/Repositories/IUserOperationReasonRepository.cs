/*
 * Declares a read of user operation reasons filtered by a UserOperationReasonType value.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IUserOperationReasonRepository
    {
        IEnumerable<UserOperationReason> GetUserOperationReasonsByType(UserOperationReasonType type);
    }
}
