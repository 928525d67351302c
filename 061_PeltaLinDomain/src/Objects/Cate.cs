/*
 * Holds per-product category settings: self-service, printers, weighing and counting flags, sell
 * state, estimated stock and best-before settings. Create builds an instance from a DataRow,
 * copying each column with the default named in its call and parsing the printerSetting column
 * from JSON into a list of kitchen printer settings.
 */
using System.Collections.Generic;
using System.Data;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
	public class Cate
	{
		public long ProductUId { get; set; }

		public int CanSelfHelp { get; set; }

		public string PrinterUids { get; set; }

		/// <summary>
		/// Compared with 1 by GetIsWeighProduct; any other value counts as not weighed.
		/// </summary>
		public long IsWeighing { get; set; }

		public string LabelPrinterUids { get; set; }

		public int SellSate { get; set; }

		public int IsAllowUpdateSaleQuantity { get; set; }

		/// <summary>
		/// BarcodeInfo treats a null value like 0, so the product is handled as not counting.
		/// </summary>
		public int? isCounting { get; set; }

		public List<PrinterSettingForKitchen> printerSetting { get; set; }

		public decimal? EstimateStock { get; set; }

        /// <summary>
        /// 0不使用;1使用
        /// </summary>
        public int enableBestBefore { get; set; }

        /// <summary>
        /// 超保前设置,格式{'expiryDays':7,'warningDays':5}
        /// </summary>
        public string bestBeforeSetting { get; set; }

        /// <summary>
        /// The sellState column fills SellSate, and isCounting and estimateStock are read as
        /// nullable values.
        /// </summary>
        internal static Cate Create(DataRow row)
		{
			return new Cate
			{
				CanSelfHelp = row.GetValue("canSelfHelp", 0, null),
				IsAllowUpdateSaleQuantity = row.GetValue("isAllowUpdateSaleQuantity", 0, null),
				IsWeighing = row.GetValue<long>("isWeighing", 0L, null),
				LabelPrinterUids = row.GetValue<string>("labelPrinterUids", null, null),
				PrinterUids = row.GetValue<string>("printerUids", null, null),
				ProductUId = row.GetValue<long>("productUid", 0L, null),
				SellSate = row.GetValue("sellState", 0, null),
				isCounting = row.GetNullableValue<int>("isCounting", null),
				printerSetting = JsonHelper.ToObject<List<PrinterSettingForKitchen>>(row.GetValue<string>("printerSetting", null, null)),
				EstimateStock = row.GetNullableValue<decimal>("estimateStock", null),
                enableBestBefore = row.GetValue<int>("enableBestBefore",0,null),
                bestBeforeSetting = row.GetValue<string>("bestBeforeSetting",null,null),
			};
		}
	}
}
