/*
 * Null-safe check that a category marks its product as weighed, true only when IsWeighing equals
 * 1.
 */
namespace PeltaLin.Domain.Objects
{
	public static class CateExtensions
	{
		public static bool GetIsWeighProduct(this Cate cate)
		{
			if (cate == null || cate.IsWeighing != 1)
			{
				return false;
			}
			return true;
		}
	}
}
