/*
 * Looks up the invoice settings for one user in the PosData database. It returns the first
 * matching row mapped through InvoiceUserSetting.Create, or null when nothing matches or the read
 * throws.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Extensions;
using System.Linq;
using System.Data.SQLite;

namespace PeltaLin.Domain.Repositories.Implementations
{
  public   class InvoiceUserSettingRepository : IInvoiceUserSettingRepository
    {
      public InvoiceUserSetting GetInvoiceUserSetting(string userId)
      {
          InvoiceUserSetting invoiceUserSetting = null;
          string sql = "SELECT * FROM invoiceUserSetting where userId=@userId";
          try
          {
              using (DBThreadConnection eConnection = DBConnectionFactory.Create(Databases.PosData))
              {
                  return eConnection.ExecuteReader(sql, new SQLiteParameter("@userId", userId)).FirstOrDefault(row => InvoiceUserSetting.Create(row), true);
              }
          }
          catch (System.Exception Ex)
          {
              // Only the stack trace is logged here, not the exception message.
              LoggerFactory.GetLogger().ErrorAsync("读取labelprintertemplate出错：" + Ex.StackTrace);
          }
          return invoiceUserSetting;
      }
     
    }
}
