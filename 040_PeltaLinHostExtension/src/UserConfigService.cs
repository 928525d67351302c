/*
 * Reads a user's configuration value by type number and derives on/off flags from it, using a
 * connection opened for that user.
 */
using PeltaLin.HostExtension.Common;
using PeltaLin.Persistence;
using System.Data;
using System.Data.Common;

namespace PeltaLin.HostExtension
{
    public class UserConfigService:BaseDataService
    {

        public string GetValue(int userId,int configTypeNumber)
        {
            using (var conn = this.CreatePeltalinConn(userId))
            {
                var sql = "SELECT configValue FROM userconfig WHERE userId = @userId and configTypeNumber=@configTypeNumber";
                var result = conn.ExecuteScalar(sql,
                    new DbParameter[]
                    {
                        this.CreateHostDbParameter("@userId",userId),
                        this.CreateHostDbParameter("@configTypeNumber",configTypeNumber),
                    });
                // The as cast turns any result that is not a string into null.
                return result as string;
            }
        }

        #region(用户混合支付配置)
        //用户是否开启了混合支付功能
        public bool openMultiPayment(int userId)
        {
            // True only for the exact string "1"; null or any other value, such as "true", gives
            // false.
            return this.GetValue(userId, 1476) == "1";
        }
        #endregion
    }
}
