/*
 * Request shapes for saving product attributes. Each AttributeAndMapping pairs one
 * SaveProductAttribute, which extends ProductAttribute with an owner id, default flag, exclusive
 * package id and image path, with the products mapped to it. Each MappingProduct gives a product
 * uid and an int suggest value.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class SaveProductAttributeRequestModel : BaseApiModel
    {
        public List<AttributeAndMapping> attributeAndMappingList { get; set; }
    }

    [Serializable]
    public class AttributeAndMapping
    {
        public SaveProductAttribute attribute { get; set; }
        public List<MappingProduct> mappingProducts { get; set; }
    }

    [Serializable]
    public class SaveProductAttribute : ProductAttribute
    {
        public long userId { get; set; }
        public int isDefault { get; set; }
        public long exclusivePackageId { get; set; }
        public string imagePath { get; set; }
    }

    [Serializable]
    public class MappingProduct
    {
        public long productUid { get; set; }
        public int suggest { get; set; }
    }
}
