using System;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.UserModule.Models
{
    /// <summary>
    /// The store account's sign-in rules, run by the module's automatic sign-in and by its sign-in
    /// page: the account signs in with the store server (IOwnerServices.SignIn, which keeps the
    /// server's refusal message and its device-binding answers), is saved as the till's owner and
    /// becomes SecurityContext.Account. A refused sign-in leaves no account, so the program does
    /// not go on.
    /// </summary>
    public class AccountSignIn
    {
        private const string Category = "PeltaLin.UserModule";

        /// <summary>
        /// The account saved by the last sign-in on this till (the owner row), or null.
        /// </summary>
        public Owner GetSavedAccount()
        {
            try
            {
                var owner = ObjectsContainer.GetObject<IOwnerRepository>().Get(true);
                SecurityContext.Account = null;
                return owner;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("读取已保存的账号时出错：" + ex.ToString());
                SecurityContext.Account = null;
                return null;
            }
        }

        /// <summary>
        /// The automatic sign-in: signs the saved account in again. False (with msg null) when no
        /// account with a password is saved.
        /// </summary>
        public bool SignInSavedAccount(IndustryVersion? industryVersion, out string msg)
        {
            msg = null;
            var owner = GetSavedAccount();
            if (owner == null || string.IsNullOrEmpty(owner.Account) || string.IsNullOrEmpty(owner.Password))
            {
                return false;
            }
            return SignIn(owner.Account, owner.Password, industryVersion, out msg);
        }

        /// <summary>
        /// Signs the account in with the store server. On success the account is saved as the till's
        /// owner (another saved account is replaced) and set as SecurityContext.Account; on a refusal
        /// msg holds the server's message and no account is set.
        /// </summary>
        public bool SignIn(string account, string password, IndustryVersion? industryVersion, out string msg)
        {
            msg = null;
            account = account?.Trim();
            if (string.IsNullOrEmpty(account))
            {
                msg = "Key_请输入账号".Localize(Category, "请输入账号！");
                return false;
            }
            if (string.IsNullOrEmpty(password))
            {
                msg = "Key_请输入密码".Localize(Category, "请输入密码！");
                return false;
            }

            SecurityContext.Account = null;
            UserSignInResult result;
            var ownerServices = ObjectsContainer.GetObject<IOwnerServices>();
            if (!ownerServices.SignIn(account, password, out result))
            {
                msg = result?.GetMessage();
                if (string.IsNullOrEmpty(msg))
                {
                    msg = "Key_账号登录失败".Localize(Category, "账号登录失败，请检查网络后重试！");
                }
                return false;
            }

            SaveAccount(account, password, result, industryVersion);
            return SecurityContext.Account != null;
        }

        private static void SaveAccount(string account, string password, UserSignInResult result, IndustryVersion? industryVersion)
        {
            var repository = ObjectsContainer.GetObject<IOwnerRepository>();
            var saved = repository.Get(true);
            if (saved != null && string.Equals(saved.Account, account, StringComparison.OrdinalIgnoreCase))
            {
                if (saved.Password != password)
                {
                    repository.ModifyPassword(saved.Account, password);
                }
            }
            else
            {
                if (saved != null)
                {
                    // One owner row is kept: the account signed in last replaces the one saved before.
                    using (var con = DBConnectionFactory.Create(Databases.AppData))
                    {
                        con.ExecuteNonQuery("DELETE FROM owner");
                    }
                }
                repository.AddOwner(new Owner(account, password, result.IsMaster, result.UserId)
                {
                    ParentUserId = result.ParentUserId,
                    IsChainStore = result.IsChainStore,
                    IsUserGroupParent = result.IsUserGroupParent,
                    Version = PosClientContext.ApplicationVersion,
                    IndustryVersion = industryVersion ?? saved?.IndustryVersion ?? IndustryVersion.Retail,
                });
            }
            if (industryVersion.HasValue)
            {
                repository.ModifyType(industryVersion.Value);
            }
            SecurityContext.Account = repository.Get(true);
        }
    }
}
