namespace PeltaLin.Domain.Objects
{
	/// <summary>
	/// 收银员选项查询返回请求实体类
	/// </summary>
	public class UserOptionDetail 
	{
		/// <summary>
		/// 小票模板样式
		/// </summary>
		public int selectedTicketPrinterTemplate { get; set; }
	}
}
