/*
 * Says what a cart selection points at: nothing, an item, a package, or a package item.
 */
namespace PeltaLin.Domain.Objects.Shoppingcart
{
	public enum ShoppingcartSelectionTarget
	{
		None,
		Item,
		Package,
		PackageItem
	}
}
