using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// An image of a colour-and-size product family (a row of the productSpuImage table): the family's
    /// spu (the products' attribute4), the image's path and whether it is the family's cover.
    /// </summary>
    [Serializable]
    public class ProductSpuImage
    {
        public long uid { get; set; }

        public string spu { get; set; }

        public string path { get; set; }

        public int isCover { get; set; }
    }
}
