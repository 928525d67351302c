/*
 * Request body carrying a user id and a table uid.
 */
namespace PeltaLin.HostExtension.Objects.RequestDatas
{
    public class DeleteHostDataRequestModel
    {
        public int userId { get; set; }

        public long tableUid { get; set; }

    }
}
