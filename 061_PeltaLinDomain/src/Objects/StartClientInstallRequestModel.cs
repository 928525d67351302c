namespace PeltaLin.Domain.Objects
{
	/// <summary>
	/// 开始安装下载包请求实体类
	/// </summary>
	public class StartClientInstallRequestModel:BaseApiModel
    {
        #region properties
        /// <summary>
        /// 升级的规则批次
        /// </summary>
        public long upgradeRuleUid { get; set; }
		/// <summary>
		/// 升级前的版本
		/// </summary>
		public string oldVersion { get; set; } = PosClientContext.ApplicationVersion;
		#endregion
	}
}
