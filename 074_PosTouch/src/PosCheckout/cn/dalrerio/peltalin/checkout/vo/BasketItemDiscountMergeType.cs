/*
 * Two ways to combine basket item discounts: MERGE (0) or SPLIT (1).
 */
namespace PosCheckout.cn.dalrerio.peltalin.checkout.vo
{
	public enum BasketItemDiscountMergeType
	{
		MERGE,
		SPLIT
	}
}
