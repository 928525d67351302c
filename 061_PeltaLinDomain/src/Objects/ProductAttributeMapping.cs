/*
 * Pairs a product attribute uid with a product uid, plus a non-nullable suggest value. It is plain
 * serializable data with no behaviour and no checks on either uid.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class ProductAttributeMapping
    {
        private long _productAttributeUid;

        private long _productUid;

        public long productAttributeUid
        {
            get
            {
                return (this._productAttributeUid);
            }
            set
            {
                this._productAttributeUid = value;
            }
        }

        public long productUid
        {
            get
            {
                return (this._productUid);
            }
            set
            {
                this._productUid = value;
            }
        }

        public int suggest
        {
            get;
            set;
        }
    }
}
