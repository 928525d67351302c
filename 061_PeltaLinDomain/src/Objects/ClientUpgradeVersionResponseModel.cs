/*
 * Serializable description of an available client upgrade: the rule batch id, source and target
 * versions, the installer's MD5 and URL, remarks, the install mode and whether to install
 * immediately. Each property is a plain wrapper over its private field.
 */
using System;

namespace PeltaLin.Domain.Objects
{
	[Serializable]
	public  class ClientUpgradeVersionResponseModel
	{
		private long upgradeVersionRuleUid;

		/// <summary>
		/// 升级规则批次
		/// </summary>
		public long UpgradeVersionRuleUid
		{
			get { return upgradeVersionRuleUid; }
			set { upgradeVersionRuleUid = value; }
		}

		private string fromVersion;

		/// <summary>
		/// 升级前的版本
		/// </summary>
		public string FromVersion
		{
			get { return fromVersion; }
			set { fromVersion = value; }
		}

		private string toVersion;

		/// <summary>
		/// 升级后的版本
		/// </summary>
		public string ToVersion
		{
			get { return toVersion; }
			set { toVersion = value; }
		}

		private string fileMd5;

		/// <summary>
		/// 安装文件的MD5值
		/// </summary>
		public string FileMd5
		{
			get { return fileMd5; }
			set { fileMd5 = value; }
		}

		private string fileUrl;

		/// <summary>
		/// 安装文件的URL
		/// </summary>
		public string FileUrl
		{
			get { return fileUrl; }
			set { fileUrl = value; }
		}

		private string updateRemark;

		/// <summary>
		/// 升级备注
		/// </summary>
		public string UpdateRemark
		{
			get { return updateRemark; }
			set { updateRemark = value; }
		}


		/// <summary>
		/// Stored as text. UpgradeServicesOption.GetInstallType maps only the exact, case-sensitive
		/// strings QUITE and CUSTOMIZED, and any other text becomes InstallType.NULL.
		/// </summary>
		private string upgradeType;

		/// <summary>
		/// 升级类型
		/// 1 QUITE QUITE
		/// 2 CUSTOMIZED 交互
		/// </summary>
		public string UpgradeType
		{
			get { return upgradeType; }
			set { upgradeType = value; }
		}

		/// <summary>
		/// Same byte type as UpgradeServicesOption.ImmediateInstall, which is stored in the upgrade
		/// XML as text and read back with Convert.ToByte.
		/// </summary>
		private byte immediateInstall;
		/// <summary>
		/// 是否需要立即安装,没有下载完成不能点击安装。该字段仅后台下载升级状态时起作用。1 立即安装 0  提醒安装
		/// </summary>
		public byte ImmediateInstall
		{
			get { return immediateInstall; }
			set { immediateInstall = value; }
		}

	    private string upgradeRemark;
	    /// <summary>
	    /// 本次更新说明
	    /// </summary>
	    public string UpgradeRemark
	    {
	        get { return upgradeRemark; }
	        set { upgradeRemark = value; }
	    }



	}
}
