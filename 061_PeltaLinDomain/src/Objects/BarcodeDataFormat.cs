namespace PeltaLin.Domain.Objects 
{
	using System;
	using System.Linq;

#region Codegeneration coming from MDF
    /// <summary>
    /// Barcode format setting per store. codeType values are 0 to 5 as listed; weightAccuracy and
    /// amountAccuracy stay null when the format does not use weight or amount. enable 1 switches
    /// the format on, 0 off.
    /// </summary>
    public class BarcodeDataFormat
    {
		#region Properties
		/// <summary>
		///  uid
		/// (uid)
		/// </summary>
        public long id { get; set; }

		/// <summary>
		///  用户ID
		/// (userId)
		/// </summary>
        public long userId { get; set; }

		/// <summary>
		///  创建时间
		/// (createDateTime)
		/// </summary>
        public DateTime createDateTime { get; set; }

		/// <summary>
		///  更新时间
		/// (updateDateTime)
		/// </summary>
        public DateTime updateDateTime { get; set; }

		/// <summary>
		/// 	0 没有设置条码，1 商品条码，2 50条码，3没有重量，4没有金额 5没有重量 两位小数点金额
		/// (codeType)
		/// </summary>
        public int codeType { get; set; }

		/// <summary>
		/// 	重量精度
		/// (weightAccuracy)
		/// </summary>
        public int? weightAccuracy { get; set; }

		/// <summary>
		/// 	金额精度
		/// (amountAccuracy)
		/// </summary>
        public int? amountAccuracy { get; set; }

		/// <summary>
		/// 启用 1启用 0不启用
		/// (enable)
		/// </summary>
        public int enable { get; set; }

		/// <summary>
		///  条码格式
		/// (codeFormat)
		/// </summary>
        public string codeFormat { get; set; }

		#endregion
		
	}
#endregion
}
