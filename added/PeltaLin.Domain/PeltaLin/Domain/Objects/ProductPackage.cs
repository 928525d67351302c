using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A product package (specification) as ProductPackageRepository reads it from productPackage
    /// joined with its product mapping.
    /// </summary>
    [Serializable]
    public class ProductPackage
    {
        public long uid { get; set; }

        public long productUid { get; set; }

        public string name { get; set; }

        public long userId { get; set; }

        public int enable { get; set; }
    }
}
