/*
 * Reads user service fee configs: one with no table argument, or those for one table uid or a set
 * of table uids.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IServiceFeeRepository
    {
        UserServiceFeeConfig GetUserServiceFeeConfig();

        IEnumerable<UserServiceFeeConfig> GetUserServiceFeeConfigsByTableUid(long tableUid);

        IEnumerable<UserServiceFeeConfig> GetUserServiceFeeConfigsByTableUids(IEnumerable<long> tableUids);
    }
}
