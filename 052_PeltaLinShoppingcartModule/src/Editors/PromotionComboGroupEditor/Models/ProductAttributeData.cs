/*
 * Groups the three lists loaded for a product's attributes: the mappings, the attributes they
 * reference, and those attributes' packages. This lets them be passed to ProductAttributeViewModel
 * as one object. The constructor stores the given sequences as they are, without copying or
 * checking them.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.ShoppingcartModule.Editors.PromotionComboGroupEditor.Models
{
    public class ProductAttributeData
    {
        public IEnumerable<ProductAttributeMapping> ProductAttributeMappingList { get; set; }

        public IEnumerable<ProductAttribute> ProductAttributeList { get; set; }

        public IEnumerable<ProductAttributePackage> ProductAttributePackageList { get; set; }

        public ProductAttributeData(IEnumerable<ProductAttributeMapping> productAttributeMappingList,
            IEnumerable<ProductAttribute> productAttributeList,
            IEnumerable<ProductAttributePackage> productAttributePackageList)
        {
            ProductAttributeMappingList = productAttributeMappingList;
            ProductAttributeList = productAttributeList;
            ProductAttributePackageList = productAttributePackageList;
        }
    }
}
