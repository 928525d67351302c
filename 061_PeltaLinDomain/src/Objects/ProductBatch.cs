/*
 * Serializable record of one stock batch of a product: batch number, supplier, stock, optional
 * production and expiry dates, shelf life and batch price. Nullable fields such as supplierUid,
 * currentStock, shelfLife and batchPrice may be absent.
 */
using System;

namespace PeltaLin.Domain.Objects
{
	[Serializable]
	public class ProductBatch
	{
		public long uid { get; set; }

		public int id { get; set; }

		public long productUid { get; set; }

		public long? supplierUid { get; set; }

		public decimal stock { get; set; }

		public string batchNO { get; set; }

		public DateTime? productionDate { get; set; }

		public DateTime? expiryDate { get; set; }

		public string remarks { get; set; }

		public DateTime datetime { get; set; }

		public decimal? currentStock { get; set; }

		public int addType { get; set; }

		public int enabled { get; set; }
        public string supplierName { get; set; }

        public int? shelfLife {
            get;set;
        }

        public decimal? batchPrice { get; set; }
	}
}
