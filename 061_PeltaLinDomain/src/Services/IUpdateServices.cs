using PeltaLin.Domain.Objects;
using System;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// Upgrade service. Report the start and end of download and of install in that order.
    /// </summary>
    public interface IUpdateServices : IBaseServices
    {

        /// <summary>
        /// 引导程序获取升级的xml数据，并检查本地文件信息是否与服务器匹配
        /// </summary>
        /// <returns></returns>
        UpgradeServicesOption GetUpdateServiceXmlData();


        /// <summary>
        /// 通知服务器开始下载安装文件
        /// </summary>
        /// <param name="upgradeRuleUid">升级规则Uid</param>
        /// <returns></returns>
        StoreJsonResult StartDownloadNewUpgrade(Int64 upgradeRuleUid);

        /// <summary>
        /// 通知服务器下载完成
        /// </summary>
        /// <param name="upgradeRuleUid">升级规则Uid</param>
        /// <param name="downloadSuccess">下载是否成功</param>
        /// <returns></returns>
        StoreJsonResult FinishDownloadNewUpgrade(Int64 upgradeRuleUid, Boolean downloadSuccess);

        /// <summary>
        /// 通知服务器开始安装
        /// </summary>
        /// <param name="upgradeRuleUid">升级规则Uid</param>
        /// <returns></returns>
        StoreJsonResult StartInstallNewUpgrade(Int64 upgradeRuleUid);

        /// <summary>
        /// 通知服务器安装完成
        /// </summary>
        /// <param name="upgradeRuleUid">升级规则Uid</param>
        /// <param name="installSuccess">安装是否成功</param>
        /// <param name="installCostTimeMillis">安装耗时</param>
        /// <param name="oldVersion">升级之前的版本号</param>
        /// <returns></returns>
        StoreJsonResult FinishInstallNewUpgrade(Int64 upgradeRuleUid, Boolean installSuccess, long installCostTimeMillis, string oldVersion);


        /// <summary>
        /// Queries the upgrade version through the new upgrade service.
        /// </summary>
        QueryUpgradeResult QueryUpgradeVersionNewUpgrade();
        /// <summary>
        /// 删除本地之前的安装包
        /// </summary>
        /// <param name="setupFilePath"></param>
        /// <returns></returns>
        bool DeleteOldSetupFile(string setupFilePath);
    }
}
