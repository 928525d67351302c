/*
 * Big category kinds, numbered 0 to 4; FullInOneBigCategory is the default zero.
 */
namespace PeltaLin.Domain.Objects
{
	public enum BigCategoryType
	{
		FullInOneBigCategory,
		ServiceCategory,
		ProductCategory,
		CardCategory,
		CourseCategory
	}
}
