/*
 * Holds the caption texts of the system settings buttons as string constants. They cover settings,
 * data sync, backup and restore, customer display tests, AI recognition and baking, face data,
 * host services, printers and SDK installs.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public class SystemSettingButtonCaptonConstants
    {
        /// <summary>
        /// These are const, so each value is compiled into the code that uses it. Code in other
        /// assemblies must be rebuilt to pick up a changed caption.
        /// </summary>
        public const String Setting = "设置";
        public const String DataSync = "数据同步";
        public const String RecoverHangOrderBackup = "恢复挂单数据";
        public const String AccountLogout = "退出账号";
        public const String RefreshToken = "刷新Token";
        public const String BackupSetting = "备份系统";
        public const String RestoreBackupSetting = "恢复备份";
        public const String RestoreDefaultSetting = "恢复默认设置";
        public const String CusDisplayClear = "清除";
        /// <summary>
        /// The customer display captions carry fixed sample amounts inside the text itself, for
        /// example 8.88 for price and 66.66 for total.
        /// </summary>
        public const String CusDisplayPrice = "单价8.88";
        public const String CusDisplayTotalAmount = "总价66.66";
        public const String CusDisplayChange = "找零9.99";
        public const String OpenAIButtonTxt = "开启";
        public const String AIModeButtonTxt = "选择模型";
        public const String AIScanAreaTxt = "识别区域";
        /// <summary>
        /// Same text as AIFaceModeButtonTxt, so a button cannot be identified by its caption alone.
        /// </summary>
        public const String AIUpdateModeButtonTxt = "下载";
        public const String AIClearStudyLogButtonTxt = "清空";
        public const String AIDownloadStudyLogButtonTxt = "同步";
        public const String AIUploadStudyLogButtonTxt = "备份";
        public const String AIStudyButtonTxt = "学习";
        /// <summary>
        /// Same text as AIDownloadStudyLogButtonTxt, so a caption match alone cannot tell these two
        /// buttons apart.
        /// </summary>
        public const String AIBakingSyncButtonTxt = "同步";
        public const String AIBakingInitButtonTxt = "初始化";
        public const String AIBakingVersionButtonTxt = "版本号查询";
        public const String AIBakingBelongButtonTxt = "归属账号查询";
        public const String AIBakingGetRZFileButtonTxt = "计算棒日志回传";
        public const String AIBakingUpdateModelButtonTxt = "更新识别模型";
        public const String AIFaceClearButtonTxt = "清空本地人脸数据";
        public const String AIFaceSyncDataButtonTxt = "同步人脸数据";
        public const String AIFaceModeButtonTxt = "下载";
        public const String AddSetting = "添加";
        public const String AutoMatch = "自动匹配";
        public const String Test = "测试";
        public const String TestSimulateKeyboard = "请刷卡";
        public const String DownloadSDKButtonTxt = "下载SDK";
        public const String LabelDestinePrinterButtonTxt = "标签IP设置";
        public const String Save = "保存";
        public const String View = "查看";
        public const String HostService = "注册主机服务";
        public const String HostRoute = "管理主机连接";
        public const String HostData = "同步主机数据";
        public const String OpenHostSettingTool = "打开主机配置工具";
        public const String CertificateName = "选择证书";
		public const String InstallSDK = "下载并安装";
		public const String ClearAll = "立即清空";
        public const String UploadDeviceInfo = "上报设备信息";
        
    }
}
