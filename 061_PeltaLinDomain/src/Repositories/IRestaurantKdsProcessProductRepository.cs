/*
 * One batched query returns the associated product uids as a set, so each membership check is
 * cheap.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
	public interface IRestaurantKdsProcessProductRepository
	{
		/// <summary>
		/// 一次性获取传入商品中哪些已经在 RestaurantKdsUi 中配置为相关菜品。
		/// </summary>
		HashSet<long> GetAssociatedProductUids(IEnumerable<long> productUids);
	}
}
