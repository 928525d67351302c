/*
 * Declares reads for product attributes, attribute packages, attribute mappings, flavor products
 * and produce ciphers, plus one write that saves attribute mappings for a product. Lookups are
 * keyed by product UId with an optional package, or with a group and name, or by attribute or
 * package UIds, or return everything. Several overloads take params arrays so callers can pass any
 * number of UIds.
 */
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IProductAttributeRepository
    {
        /// <summary>
        /// packageUId is nullable, so callers may pass null for the package.
        /// </summary>
        IEnumerable<ProductAttribute> GetProductAttributes(long productUId, long? packageUId);

        /// <summary>
        /// Narrows by group string, and the next method narrows by group and name to return one
        /// attribute.
        /// </summary>
        IEnumerable<ProductAttribute> GetProductAttributeValues(long productUId, string group);

        ProductAttribute GetProductAttributeValue(long productUId, string group, string name);

        IEnumerable<ProductAttributePackage> GetProductAttributePackage(long productUId);

        IEnumerable<ProductAttributePackage> GetAllProductAttributePackage();

        /// <summary>
        /// 获取商品属性映射
        /// </summary>
        /// <returns></returns>
        IEnumerable<ProductAttributeMapping> GetProductAttributeMappings();

        /// <summary>
        /// 是否有配置商品属性
        /// </summary>
        /// <param name="productUIds"></param>
        /// <returns></returns>
        bool IsAttributeRequired(IEnumerable<long> productUIds);

        /// <summary>
        /// 获取商品属性
        /// </summary>
        /// <param name="productAttributeUid">属性值uid</param>
        /// <returns></returns>
        ProductAttribute GetProductAttributeByUid(long productAttributeUid);

        /// <summary>
        /// 获取所有商品属性
        /// </summary>
        /// <returns></returns>
        IEnumerable<ProductAttribute> GetProductAttributeAll();

        /// <summary>
        /// 获取无库存的属性
        /// </summary>
        /// <param name="isUpdate">是否需要更新产品属性库存，一般另外页面会修改库存</param>
        /// <returns></returns>
        IEnumerable<long> GetNoStockProductAttributes(bool isUpdate = false);

        /// <summary>
        /// Keyed by an attribute UId, not a product UId.
        /// </summary>
        IEnumerable<FlavorProduct> GetFlavorProduct(long productattributeUid);

        IEnumerable<FlavorProduct> GetAllFlavorProduct();

        /// <summary>
        /// Takes no arguments and returns the format as a string.
        /// </summary>
        string GetQrCodeFormat();

        /// <summary>
        /// Combines one product UId with a set of attribute UIds.
        /// </summary>
        IEnumerable<ProductProduceCipher> GetProductProduceCipher(long productUid, IEnumerable<long> productAttributeUids);

        /// <summary>
        /// Overloads the parameterless GetProductAttributeMappings, and a call with no arguments
        /// binds to the parameterless form because C# prefers a normal-form match over a params
        /// expansion.
        /// </summary>
        IEnumerable<ProductAttributeMapping> GetProductAttributeMappings(params long[] productUids);

        IEnumerable<ProductAttributePackage> GetProductAttributePackages(params long[] packageUids);

        /// <summary>
        /// Takes attribute UIds as a params array, unlike the two-argument overload above that is
        /// keyed by a product UId.
        /// </summary>
        IEnumerable<ProductAttribute> GetProductAttributes(params long[] productAttributeUids);

        /// <summary>
        /// 保存商品属性
        /// </summary>
        /// <param name="productUid"></param>
        /// <param name="productAttributes"></param>
        /// <returns></returns>
        bool AddProductAttributeMappings(long productUid, IEnumerable<ProductAttribute> productAttributes);
    }
}
