/*
 * Reads and writes the owner account record in the SQLite app database and keeps the in-memory
 * SecurityContext.Account and the PosClientContext flags in step with it. Get is the central
 * loader: it returns the cached account unless nothing is cached or a refresh is asked for, and
 * otherwise reads the first row of UserView, or of the owner table when the view is missing, and
 * publishes that row to both contexts. Each write method runs a parameterized INSERT or UPDATE and
 * then either patches the cached account or loads it through Get. AddOwner and Get log and rethrow
 * failures; the other methods log them and return false, null or nothing.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;

using System.Data.SQLite;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// Holds no instance state; the only shared state is the static HasUserView flag and the
    /// SecurityContext and PosClientContext values it writes to.
    /// </summary>
    public class OwnerRepository : IOwnerRepository, ICacheable
    {
        /// <summary>
        /// Returns false at once for a null owner, and true when the insert affects at least one
        /// row.
        /// </summary>
        public bool AddOwner(Owner owner)
        {
            var result = false;
            if (owner == null) return result;
            var sql = @"insert INTO owner (
                      account,
                      password,
                      isMaster,
                      version,
                      type,
                      UserId,
                      ParentUserId,
                      IsChainStore,
                      IsUserGroupParent,
                      UseFreeTrialMode
                  )
                  VALUES(
                      @account,
                      @password,
                      @isMaster,
                      @version,
                      @type,
                      @userId,
                      @ParentUserId,
                      @IsChainStore,
                      @IsUserGroupParent,
                      @UseFreeTrialMode
                  ); ";
            try
            {
                using (var con = DBConnectionFactory.Create(Databases.AppData))
                {
                    result = con.ExecuteNonQuery(sql,
                        new[] {
                                new SQLiteParameter("@account",owner.Account),
                                new SQLiteParameter("@password",owner.Password),
                                new SQLiteParameter("@isMaster",owner.IsMaster),
                                new SQLiteParameter("@version",owner.Version),
                                new SQLiteParameter("@type",(int)owner.IndustryVersion),
                                new SQLiteParameter("@userId",owner.UserId),
                                new SQLiteParameter("@ParentUserId", owner.ParentUserId),
                                new SQLiteParameter("@IsChainStore", owner.IsChainStore),
                                new SQLiteParameter("@IsUserGroupParent", owner.IsUserGroupParent),
                                new SQLiteParameter("@UseFreeTrialMode", owner.UseFreeTrialMode),
                        }) > 0;
                    // Forces a reload so SecurityContext.Account and the PosClientContext flags
                    // come from the database; Get reads only the first row (LIMIT 1 OFFSET 0), so
                    // the loaded account is that row rather than the one just inserted.
                    owner = Get(true);
                    PosClientContext.IndustryVersion = SecurityContext.Account.IndustryVersion;
                    PosClientContext.UseFreeTrialMode = SecurityContext.Account.UseFreeTrialMode;
                }
            }
            catch (Exception exc)
            {
                LoggerFactory.GetLogger().ErrorAsync(exc.ToString());
                // Unlike the Modify methods, a failure here is logged and then thrown on to the
                // caller.
                throw exc;
            }

            return result;

        }
        /// <summary>
        /// Sets Version on the owner rows whose account matches; returns true when at least one row
        /// changed.
        /// </summary>
        public bool ModifyApplicationVersion(string account, string version)
        {
            
            var result = false;
            var sql = "UPDATE owner SET Version = @version WHERE account = @account";
            try
            {
                using (var con = DBConnectionFactory.Create(Databases.AppData))
                {
                    result = con.ExecuteNonQuery(sql, new[] { new SQLiteParameter("@account", account), new SQLiteParameter("@version", version) }) > 0;
                }
                // The cache update does not depend on result, so for an account that matches no
                // row the method returns false but the cached Version is still set to the new
                // value.
                if (SecurityContext.Account == null)
                {
                    SecurityContext.Account = Get();
                }
                else
                {
                    SecurityContext.Account.Version = version;
                }
            }
            catch (Exception exp)
            {
                LoggerFactory.GetLogger().ErrorAsync("修改owner的密码失败：" + exp.ToString());
            }
            return result;
        }

        /// <summary>
        /// Same update as ModifyApplicationVersion but against the database passed in; when nothing
        /// is cached, the reload through Get still reads AppData, not db.
        /// </summary>
        public bool ModifyHostApplicationVersion(string account, string version, Databases db)
        {
           
            var result = false;
            var sql = "UPDATE owner SET Version = @version WHERE account = @account";
            try
            {
                using (var con = DBConnectionFactory.Create(db))
                {
                    result = con.ExecuteNonQuery(sql, new[] { new SQLiteParameter("@account", account), new SQLiteParameter("@version", version) }) > 0;
                }
                if (SecurityContext.Account == null)
                {
                    SecurityContext.Account = Get();
                }
                else
                {
                    SecurityContext.Account.Version = version;
                }
            }
            catch (Exception exp)
            {
                LoggerFactory.GetLogger().ErrorAsync("修改owner的密码失败：" + exp.ToString());
            }
            return result;
        }

        /// <summary>
        /// Sets the password on the matching owner rows, then patches the cached account or loads
        /// it when none is cached; errors are logged and give false.
        /// </summary>
        public bool ModifyPassword(string account, string password)
        {
            var result = false;
            var sql = "UPDATE owner SET password = @password WHERE account = @account";
            try
            {
                using (var con = DBConnectionFactory.Create(Databases.AppData))
                {
                    result = con.ExecuteNonQuery(sql, new[] { new SQLiteParameter("@account", account), new SQLiteParameter("@password", password) }) > 0;
                }
                if (SecurityContext.Account == null)
                {
                    SecurityContext.Account = Get();
                }
                else
                {
                    SecurityContext.Account.Password = password;
                }
            }
            catch (Exception exp)
            {
                LoggerFactory.GetLogger().ErrorAsync("修改owner的密码失败：" + exp.ToString());
            }
            return result;
        }
        /// <summary>
        /// The UPDATE has no WHERE clause, so every row in owner gets the new type; result is true
        /// when any row changed.
        /// </summary>
        public bool ModifyType(IndustryVersion industryVersion)
        {
            var result = false;
            var sql = "UPDATE owner SET type = @type";
            try
            {
                using (var con = DBConnectionFactory.Create(Databases.AppData))
                {
                    result = con.ExecuteNonQuery(sql, new[] { new SQLiteParameter("type", (int)industryVersion) }) > 0;
                }
                if (SecurityContext.Account == null)
                {
                    SecurityContext.Account = Get();
                }
                else
                {
                    // On the cached path PosClientContext is updated here by hand; on the null
                    // path Get sets it from the loaded row.
                    SecurityContext.Account.IndustryVersion = industryVersion;
                    PosClientContext.IndustryVersion = industryVersion;
                }
            }
            catch (Exception exp)
            {
                LoggerFactory.GetLogger().ErrorAsync("修改owner type时出错" + exp.ToString());
            }

            return result;
        }
        private static bool HasUserView { get; set; } = false;
        /// <summary>
        /// Serves SecurityContext.Account from memory unless it is null or refrshCache is true.
        /// With an empty specifiedPath it opens AppData; otherwise it uses the thread connection to
        /// TempAdd at that path, and the row loaded there still replaces the global account.
        /// </summary>
        public Owner Get(bool refrshCache = false, string specifiedPath = "")
        {
            Owner owner = null;
            string sSQL;
            DataTable dt;
            try
            {
                // For example, Get() with an account already cached skips the database entirely,
                // while Get(true) always queries.
                if (SecurityContext.Account == null | refrshCache)
                {
                    sSQL = "SELECT * FROM UserView LIMIT 1 OFFSET 0";
                    using (var con =specifiedPath.Length==0? DBConnectionFactory.Create(Databases.AppData):DBThreadConnection.GetThreadConnection(Databases.TempAdd,specifiedPath)){
                        // HasUserView is static, so SQLITE_MASTER is checked for UserView only
                        // until the first load in the process that reads the view. After that,
                        // every read queries UserView directly.
                        if (!HasUserView)
                        {
                            DataTable dt1 = con.GetDataTable("SELECT name FROM SQLITE_MASTER WHERE  name ='UserView'");
                            if (!(dt1.Rows.Count>0)) sSQL ="SELECT * FROM owner LIMIT 1 OFFSET 0";
                        }
                        dt = con.GetDataTable(sSQL);
                    }
                    



                    // Maps only the first row to an Owner; an empty result gives null.
                    owner = dt.FirstOrDefault(row => new Owner
                    {
                        Version = row.GetValue<string>("version"),
                        Account = row.GetValue<string>("account")?.Trim(),
                        IsMaster = row.GetValue<bool>("isMaster"),
                        Password = row.GetValue<string>("password"),
                        UseFreeTrialMode = row.GetValue<bool>("UseFreeTrialMode"),
                        UserId = row.GetValue<string>("UserId"),
                        IndustryVersion = row.GetValue<IndustryVersion>("type"),
                        Address = row.GetValue<string>("address"),
                        Enable = row.GetValue<int>("enable"),
                        Ip = row.GetValue<string>("ip"),
                        Company = row.GetValue<string>("company"),
                        CreatedDatetime = row.GetValue<DateTime>("createdDatetime"),
                        Email = row.GetValue<string>("email"),
                        IsChainStore = row.GetValue<bool>("IsChainStore"),
                        IsUserGroupParent = row.GetValue<int>("IsUserGroupParent"),
                        ManageSiteIndustry = row.GetValue<string>("industry"),
                        ParentUserId = row.GetValue<string>("ParentUserId"),
                        Tel = row.GetValue<string>("tel"),
                        Vip = row.GetValue<int>("vip"),
                        Number = row.GetValue<string>("number"),
                        SecondIndustry = row.GetValue<string>("secondIndustry"),
                    }, true);
                    // Assigned even when owner is null, which clears the cache so the next Get()
                    // queries again.
                    SecurityContext.Account = owner;
                    if (SecurityContext.Account != null)
                    {
                        PosClientContext.IndustryVersion = SecurityContext.Account.IndustryVersion;
                        PosClientContext.UseFreeTrialMode = SecurityContext.Account.UseFreeTrialMode;
                    }
                    // This is set only after a load that read UserView, not one served by the
                    // owner-table fallback.
                    if (sSQL.Contains("UserView")) HasUserView=true;
                }
                else
                {
                    // Returns the cached instance itself, so changes made by callers are seen by
                    // everyone sharing SecurityContext.Account.
                    owner = SecurityContext.Account;
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }

            return owner;
        }
        /// <summary>
        /// Reads the owner table, never UserView, from PosAppData through the thread connection,
        /// and fills only version, account, isMaster, password and UserId. It leaves
        /// SecurityContext untouched, and returns null when the table is empty or the read fails,
        /// with the failure logged.
        /// </summary>
        public Owner GetHostOwner()
        {
            Owner owner = null;
            string sSQL;
            DataTable dt;
            try
            {
                sSQL = "SELECT * FROM owner LIMIT 1 OFFSET 0";
                using (var con=DBThreadConnection.GetThreadConnection(Databases.PosAppData))
                {
                    
                    dt = con.GetDataTable(sSQL);
                }
                owner = dt.FirstOrDefault(row => new Owner
                {
                    Version = row.GetValue<string>("version"),
                    Account = row.GetValue<string>("account")?.Trim(),
                    IsMaster = row.GetValue<bool>("isMaster"),
                    Password = row.GetValue<string>("password"),
                    UserId = row.GetValue<string>("UserId"),
                  
                }, true);
                
            }
            catch (Exception exp)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取主机账号消息异常！",exp);
            }
            return owner;
        }
        /// <summary>
        /// Ignores syncEntityName and always reloads the account with Get(true); a failure is
        /// logged and not rethrown, so callers see no error.
        /// </summary>
        public void RefreshCache(string syncEntityName)
        {
            try
            {
                Get(true);
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("重新加载缓存时出错" + e.ToString());
            }           
        }

        //修改user表中的信息
        public bool ModifyUser(Owner user)
        {
            // Writes company, tel and address to the user table, taking address from OriginAddress
            // rather than Address, then reloads the cached account with Get(true) whether or not a
            // row was changed.
            var result = false;          
            var sql = "UPDATE user SET address = @address,company=@company,tel=@tel WHERE account = @account";
            try
            {
                using (var con = DBConnectionFactory.Create(Databases.AppData))
                {
                    result = con.ExecuteNonQuery(sql, new[] {
                        new SQLiteParameter("@account", user.Account),
                        new SQLiteParameter("@company", user.Company),
                        new SQLiteParameter("@tel", user.Tel),
                        new SQLiteParameter("@address", user.OriginAddress) }) > 0;
                }
                Get(true);
            }
            catch (Exception exp)
            {
                LoggerFactory.GetLogger().ErrorAsync("修改USER失败：" + exp.ToString());
            }
            return result;
        }
        /// <summary>
        /// Updates address in the user table for the given account and patches the cached Address
        /// directly; when nothing is cached it loads the account through Get instead. As in the
        /// other Modify methods, the cache is patched even if no row matched.
        /// </summary>
        public bool ModifyAddress(string address,string account)
        {
            var result = false;           
            var sql = "UPDATE user SET address = @address WHERE account = @account";
            try
            {
                using (var con = DBConnectionFactory.Create(Databases.AppData))
                {
                    result = con.ExecuteNonQuery(sql, new[] { new SQLiteParameter("@account", account), new SQLiteParameter("@address", address) }) > 0;
                }
                if (SecurityContext.Account == null)
                {
                    SecurityContext.Account = Get();
                }
                else
                {
                    SecurityContext.Account.Address = address;
                }
            }
            catch (Exception exp)
            {
                LoggerFactory.GetLogger().ErrorAsync("修改owner的密码失败：" + exp.ToString());
            }
            return result;
        }
    }
}
