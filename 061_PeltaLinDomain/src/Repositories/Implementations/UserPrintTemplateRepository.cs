/*
 * Reads user print templates, either all of them or the first one whose printType matches. Both
 * methods log failures and return a default instead of throwing: an empty list for the full read
 * and null for the lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using System.Data.SQLite;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class UserPrintTemplateRepository : IUserPrintTemplateRepository
    {
        public List<UserPrintTemplate> GetAllUserPrintTemplate()
        {
            List<UserPrintTemplate> listData = new List<UserPrintTemplate>();
            string sql = @"SELECT * FROM userPrintTemplate";
            try
            {
                System.Data.DataTable dtNo;
                using (var conn = PeltaLin.Domain.Objects.DBConnectionFactory.Create(Databases.PeltaLin))
                {
                    dtNo = conn.GetDataTable(sql);
                }
                // ToList has no null check, so a null from ToObjects raises an exception. The
                // catch absorbs it, and the empty list is returned.
                listData = dtNo.ToObjects<UserPrintTemplate>().ToList();
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged, without the exception message or type.
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("读取userPrintTemplate出错：" + ex.StackTrace);
            }

            return listData;
        }

        public UserPrintTemplate GetUserPrintTemplateByPrintType(long printType)
        {
            UserPrintTemplate userPrintTemplate = null;
            // printType is appended to the SQL text as a number rather than bound as a parameter;
            // for example, 2 gives "SELECT * FROM userPrintTemplate where printType=2".
            string sql = @"SELECT * FROM userPrintTemplate where printType=" + printType;
            try
            {
                System.Data.DataTable dataSource;
                using (var conn = PeltaLin.Domain.Objects.DBConnectionFactory.Create(Databases.PeltaLin))
                {
                    dataSource = conn.GetDataTable(sql);
                }
                userPrintTemplate = dataSource.FirstOrDefault<UserPrintTemplate>();
            }
            catch (Exception ex)
            {
                // As in the full read, only the stack trace is logged, and null is returned to the
                // caller.
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("通过类型读取userPrintTemplate出错：" + ex.StackTrace);
            }

            return userPrintTemplate;
        }

    }
}
