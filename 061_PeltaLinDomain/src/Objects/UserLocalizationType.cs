/*
 * Kinds of localized user text, grouped by number range: product fields from 100001, category
 * names at 101001, attribute names at 102001 and unit names at 103001.
 */
namespace PeltaLin.Domain.Objects
{
  public enum UserLocalizationType
  {
    Default = 0,
    ProductName = 100001, // 0x000186A1
    ProductSpec = 100002, // 0x000186A2
    ProductItemNo = 100003, // 0x000186A3
    ProductColor = 100004, // 0x000186A4
    ProductSize = 100005, // 0x000186A5
    ProductDesc = 100006, // 0x000186A6
    ProductCategoryName = 101001, // 0x000189E1
    ProductAttributeName = 102001, // 0x00018CA1
    ProductUnitName = 103001, // 0x00018F61
    /// <summary>
    /// Implicit values continue from the member before, so this is 103002 and ProductSpecification
    /// is 103003.
    /// </summary>
    ProductAttribute,
    ProductSpecification,
  }
}
