/*
 * Describes a package that groups product attributes, giving its owner id, uid, internal and
 * display names, remark, type, discount flag, sort position and optional taste limits. It holds
 * only data: every property reads and writes a backing field or an auto-property without
 * validation.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class ProductAttributePackage
    {
        private int userId;

        private long uid;

        private string packageName;

        private int packageType;

        /// <summary>
        /// An int here, while ProductAttribute.sortValue is a string, so sorting packages and
        /// sorting attributes compare different kinds of value.
        /// </summary>
        private int _sortValue;

        public int UserId
        {
            get
            {
                return (this.userId);
            }
            set
            {
                this.userId = value;
            }
        }

        public long Uid
        {
            get
            {
                return (this.uid);
            }
            set
            {
                this.uid = value;
            }
        }

        public string PackageName
        {
            get
            {
                return (this.packageName);
            }
            set
            {
                this.packageName = value;
            }
        }

        /// <summary>
        /// 1 when the package's attributes print with a "[PackageName]-" prefix.
        /// </summary>
        public int isOneIngredientMultiDish { get; set; }

        public string PackageDisplayName
        {
            get;
            set;
        }

        public string Remark
        {
            get;
            set;
        }

        public int PackageType
        {
            get
            {
                return (this.packageType);
            }
            set
            {
                this.packageType = value;
            }
        }

        public int EnjoyDiscount
        {
            get;
            set;
        }

        public int sortValue
        {
            get
            {
                return (this._sortValue);
            }
            set
            {
                this._sortValue = value;
            }
        }

        /// <summary>
        /// Nullable, so a package can leave either taste bound unset. Nothing here checks that
        /// minTastes is no greater than maxTastes.
        /// </summary>
        public int? maxTastes
        {
            get;
            set;
        }

        public int? minTastes
        {
            get;
            set;
        }
    }
}
