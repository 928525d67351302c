/*
 * Redefines productAttributeUid so that reading or writing it goes straight to the inherited uid
 * instead of a separate value.
 */
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    public class OpenApiProductAttribute : ProductAttribute
    {
        public new long productAttributeUid
        {
            get { return uid; }
            set { uid = value; }
        }
    }
}
