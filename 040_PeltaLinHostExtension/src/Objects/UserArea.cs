/*
 * Links an account and user id to an area id; Create reads them from a DataRow's account, userId
 * and areaId columns.
 */
namespace PeltaLin.HostExtension.Objects
{
    public class UserArea
    {
        public string Account { get; set; }

        public int UserId { get; set; }

        public int AreaId { get; set; }

        public static UserArea Create(System.Data.DataRow row)
        {
            return new UserArea
            {
                Account = row.GetValue<string>("account"),
                UserId = row.GetValue<int>("userId"),
                AreaId = row.GetValue<int>("areaId")
            };
        }

    }
}
