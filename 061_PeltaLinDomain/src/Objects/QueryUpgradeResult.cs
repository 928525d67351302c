namespace PeltaLin.Domain.Objects
{
	/// <summary>
	/// 版本升级查询获得的实体类。
	/// </summary>
	public class QueryUpgradeResult
	{
		private string status;

		/// <summary>
		/// 查询是否成功
		/// </summary>
		public string Status
		{
			get { return status; }
			set { status = value; }
		}

		/// <summary>
		/// Upgrade details of a successful query. Check Status before reading this.
		/// </summary>
		private ClientUpgradeVersionResponseModel result;

		/// <summary>
		/// 版本升级查询结果
		/// </summary>
		public ClientUpgradeVersionResponseModel Result
		{
			get { return result; }
			set { result = value; }
		}

	}
}
