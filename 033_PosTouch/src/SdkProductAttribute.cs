/*
 * Extends the ProductAttribute domain type with a list of ProductAttributeMapping entries, kept in
 * a plain field that stays null until assigned.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class SdkProductAttribute : ProductAttribute
    {
        private List<ProductAttributeMapping> _sdkProductAttributeMappings;

        public List<ProductAttributeMapping> SdkProductAttributeMappings
        {
            get { return _sdkProductAttributeMappings; }
            set { _sdkProductAttributeMappings = value; }
        }
    }
}
