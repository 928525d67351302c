/*
 * Queries production products: existence checks, category uids, paged listing and keyword search
 * with the total count returned through an out parameter, single lookup, and base buy prices keyed
 * by product uid.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
	/// <summary>
	/// 厨房出品品牌本地产品查询仓储。
	/// </summary>
	public interface IProductionProductRepository
	{
		bool HasProductionProducts();

		IEnumerable<long> GetProductionProductCategoryUids();

		IEnumerable<ProductionProductSummary> GetProductionProducts(long? categoryUid, int pageNum, int pageSize, out int recordCount);

		IEnumerable<ProductionProductSummary> SearchProductionProducts(string keyword, int pageNum, int pageSize, out int recordCount);

		ProductionProduct GetProductionProduct(long productionUid);

		IDictionary<long, decimal> GetProductBaseBuyPrices(IEnumerable<long> productUids);

		bool HasMissingProductionProducts();
	}
}
