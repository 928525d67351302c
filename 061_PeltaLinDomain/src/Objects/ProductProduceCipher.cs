/*
 * Holds one cipher entry for a product: the owning user, the product and its attribute, a type
 * code, a cipher group, the cipher text and a sort number. Each property reads and writes its
 * private backing field with no checks. The internal Create method fills all eight properties from
 * a database row.
 */
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Because the class is marked Serializable, binary serialization stores the private backing
    /// fields, not the properties. Renaming one of these fields therefore changes the data that
    /// gets serialized.
    /// </summary>
    [System.Serializable]
    public class ProductProduceCipher
    {
        private long uid;

        public long Uid
        {
            get { return this.uid; }
            set
            {
                this.uid = value;
            }
        }

        private long userId;

        public long UserId
        {
            get { return this.userId; }
            set
            {
                this.userId = value;
            }
        }

        private long productUid;

        public long ProductUid
        {
            get { return this.productUid; }
            set
            {
                this.productUid = value;
            }
        }

        private long productAttributeUid;

        public long ProductAttributeUid
        {
            get { return this.productAttributeUid; }
            set
            {
                this.productAttributeUid = value;
            }
        }

        private int type;

        public int Type
        {
            get { return this.type; }
            set
            {
                this.type = value;
            }
        }

        private long cipherGroupUid;

        public long CipherGroupUid
        {
            get { return this.cipherGroupUid; }
            set
            {
                this.cipherGroupUid = value;
            }
        }

        private string cipher;

        public string Cipher
        {
            get { return this.cipher; }
            set
            {
                this.cipher = value;
            }
        }

        private int sortNo;

        public int SortNo
        {
            get { return this.sortNo; }
            set
            {
                this.sortNo = value;
            }
        }

        /// <summary>
        /// The column keys are lower camel case and are read with GetValue only. None of the
        /// properties is nullable, so this method defines no separate result for a missing value.
        /// Only code in this assembly can call it.
        /// </summary>
        internal static ProductProduceCipher Create(System.Data.DataRow row)
        {
            return new ProductProduceCipher()
            {
                Uid = row.GetValue<long>("uid"),
                UserId = row.GetValue<long>("userId"),
                ProductUid = row.GetValue<long>("productUid"),
                ProductAttributeUid = row.GetValue<long>("productAttributeUid"),
                Type = row.GetValue<int>("type"),
                CipherGroupUid = row.GetValue<long>("cipherGroupUid"),
                Cipher = row.GetValue<string>("cipher"),
                SortNo = row.GetValue<int>("sortNo"),
            };
        }
    }
}
