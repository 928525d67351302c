using System;
using System.Collections.Generic;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.CashierManagerModule.Models
{
    /// <summary>
    /// The cashier log-in page's rules (CashierLoginViewModel runs them, and shows their messages):
    /// finds the cashier by number, checks the password, refuses a disabled cashier or one without
    /// front-end (till) rights, signs the cashier in with the store server and binds the account's
    /// VIP types (the paid terminal licences) to this till.
    /// </summary>
    public class CashierLoginService
    {
        private const string Category = "PeltaLin.CashierManagerModule";

        public Cashier FindCashier(string cashierNumber, out string msg)
        {
            msg = null;
            if (string.IsNullOrWhiteSpace(cashierNumber))
            {
                msg = "Key_请输入工号".Localize(Category, "请输入工号!");
                return null;
            }
            var cashier = ObjectsContainer.GetObject<ICashierRepository>().GetCashier(cashierNumber.Trim());
            if (cashier == null)
            {
                msg = string.Format("Key_Cashier_Not_Found".Localize(Category, "抱歉，您输入的工号{0}不存在！"), cashierNumber);
            }
            return cashier;
        }

        /// <summary>
        /// The password view's check: an empty or wrong password refuses the log-in.
        /// </summary>
        public bool CheckPassword(Cashier cashier, string password, out string msg)
        {
            msg = null;
            if (string.IsNullOrEmpty(password))
            {
                msg = "Key_请输入工号密码".Localize(Category, "请输入工号密码!");
                return false;
            }
            if (cashier.Password != password)
            {
                msg = string.Format("Key_Cashier_Password_Error".Localize(Category, "您输入的收银员{0}，密码错误！"), cashier.JobNumber);
                return false;
            }
            return true;
        }

        /// <summary>
        /// A disabled cashier, or one without front-end (till) rights, may not log in.
        /// </summary>
        private static bool CheckCashier(Cashier cashier, out string msg)
        {
            msg = null;
            if (cashier.Enable == 0)
            {
                msg = string.Format("Key_Cashier_Disabled".Localize(Category, "收银员{0}已被停用！"), cashier.JobNumber);
                return false;
            }
            if (cashier.AuthFrontend == 0)
            {
                msg = string.Format("Key_Cashier_No_Frontend_Auth".Localize(Category, "收银员{0}没有前台登录权限！"), cashier.JobNumber);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks that the cashier may log in, records the sign-in (a new cashier result) and binds
        /// to this till each VIP type the server says still needs a binding; a type that cannot be
        /// bound, or whose binding has expired, refuses the log-in. The bound types are released
        /// again at log-out (ModuleMain).
        /// </summary>
        public bool SignIn(Cashier cashier, out string msg)
        {
            if (!CheckCashier(cashier, out msg))
            {
                return false;
            }
            var cashierResult = new CashierResult
            {
                Id = UIdGenerator.CreateNew(),
                CashierUId = cashier.UId,
                LoginTime = DateTime.Now,
            };
            CashierSignInApiResult signInResult;
            var cashierServices = InstanceFactory.Current.GetInstance<ICashierServices>();
            if (!cashierServices.CashierSignIn(cashierResult, out msg, out signInResult, true))
            {
                return false;
            }

            var boundVipTypes = new List<int>();
            if (signInResult?.NeedBindVipTypes != null && signInResult.NeedBindVipTypes.Length > 0)
            {
                var vipUserServices = InstanceFactory.Current.GetInstance<IVipUserServices>();
                foreach (var vipType in signInResult.NeedBindVipTypes)
                {
                    var binding = vipUserServices.BindVipTypeTerminalDevice(new BindVipTypeTerminalDeviceRequestModel
                    {
                        account = SecurityContext.Account?.Account,
                        password = SecurityContext.Account?.Password,
                        vipType = vipType.ToString()
                    }, out msg);
                    if (binding == null || binding.expiredDateTime <= DateTime.Now)
                    {
                        if (string.IsNullOrEmpty(msg))
                        {
                            msg = "Key_VipType_Bind_Failed".Localize(Category, "当前账号的授权已用完或已过期，本设备无法登录！");
                        }
                        return false;
                    }
                    boundVipTypes.Add(vipType);
                }
            }
            cashier.LastLoginTime = cashierResult.LoginTime;
            Cashier.Current = cashier;
            SecurityContext.CasherSignBindDeviceVipTypes = boundVipTypes;
            msg = null;
            return true;
        }
    }
}
