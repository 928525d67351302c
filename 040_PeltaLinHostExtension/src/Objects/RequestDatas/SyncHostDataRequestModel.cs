/*
 * Request body holding a user id and a table uid.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.HostExtension.Objects.RequestDatas
{
    public class SyncHostDataRequestModel
    {
        public int userId { get; set; }

        public long tableUid { get; set; }
    }
}
