using System;
using System.Collections.Generic;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// Account-level operations; most calls report failure text through msg rather than throwing.
    /// </summary>
    public interface IOwnerServices : IBaseServices
    {
        /// <summary>
        /// 登陆
        /// </summary>
        /// <param name="account"></param>
        /// <param name="password"></param>
        /// <param name="signInResult"></param>
        /// <returns></returns>
        bool SignIn(string account, string password, out UserSignInResult signInResult, string deviceUid = "pcinit");

        /// <summary>
        /// 登陆 (带上收银员号码)
        /// </summary>
        /// <param name="account"></param>
        /// <param name="cashierNumber"></param>
        /// <param name="cashierPassword"></param>
        /// <param name="signInResult"></param>
        /// <returns></returns>
        bool SignInWithCashier(string account, string cashierNumber, string cashierPassword, out UserSignInResult signInResult, string deviceUid = "pcinit");

        /// <summary>
        /// 获取Demo账户
        /// </summary>
        /// <returns></returns>
        IEnumerable<DemoAccount> QueryDemoAccounts();

        /// <summary>
        /// 获取用户当前位置
        /// </summary>
        /// <returns></returns>
        UserLocation GetUserLocation(out string msg);

        /// <summary>
        /// 保存用户当前位置
        /// </summary>
        /// <param name="lat"></param>
        /// <param name="lng"></param>
        /// <param name="addr"></param>
        /// <returns></returns>
        bool SaveUserLocation(double lat, double lng, string addr, out string msg);

        /// <summary>
        /// 注册账号
        /// </summary>
        /// <param name="userRegesterRequestModel"></param>
        /// <returns></returns>
        bool Register(UserRegesterRequestModel userRegesterRequestModel, out string msg);

        /// <summary>
        /// 修改账号
        /// </summary>
        /// <param name="userRegesterRequestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool EditUserInfo(UserRegesterRequestModel userRegesterRequestModel, out string msg);

        /// <summary>
        /// 查询账号信息
        /// </summary>
        /// <param name="userInfo"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool GetUserInfo(out UserInfo userInfo, out string msg);

        /// <summary>
        /// 获取设置基本信息
        /// </summary>
        void QueryStoreWebSizeFullDomain();

        /// <summary>
        /// 保存用户快捷键
        /// </summary>
        /// <param name="shortcutKeys"></param>
        /// <returns></returns>
        bool SaveShortcutkey(List<ShortcutkeyModel> shortcutKeys,out string msg);

        /// <summary>
        /// 恢复用户快捷键
        /// </summary>
        /// <returns></returns>
        bool RestoreShortcutkey(out string msg);

        /// <summary>
        /// 查询服务器最新时间
        /// </summary>
        /// <returns></returns>
        DateTime? GetServerTime(out string msg);
    }
}
