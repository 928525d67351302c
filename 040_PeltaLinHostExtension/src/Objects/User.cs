/*
 * Builds a User from a row's id, account, password and enable columns through GetValue; id falls
 * back to 0, and enable is read as int? with no fallback.
 */
using System.Data;

namespace PeltaLin.HostExtension.Objects
{
    class User 
    {
        public int id { get; set; }
        public string account { get; set; }
        public string password { get; set; }
        public int? enable { get; set; }
        public static User Create(System.Data.DataRow row)
        {
            return new User
            {
                id = row.GetValue<int>("id", 0),
                account = row.GetValue<string>("account"),
                password = row.GetValue<string>("password"),
                enable = row.GetValue<int?>("enable"),
            };
        }
    }
}
