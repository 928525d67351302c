/*
 * Serializable customer record holding identity, contact details, balances, status flags and an
 * optional ExtInfo of extra personal details. These types only hold data; no member computes or
 * checks a value.
 */
using PeltaLin.Domain.Objects;
using System;

namespace PosTouch
{
    [Serializable]
    class SdkCustomer
    {
        public long uid { get; set; }

        /// <summary>
        /// The category uses the domain CustomerCategory type, not a type from this namespace.
        /// </summary>
        public CustomerCategory sdkCustomerCategory { get; set; }
        public string number { get; set; }
        public string name { get; set; }    
        public decimal point { get; set; }
        public decimal discount { get; set; }
        public decimal money { get; set; }
        public string tel { get; set; }
        /// <summary>
        /// Nullable, so a missing birthday stays null instead of defaulting to DateTime.MinValue.
        /// </summary>
        public DateTime? birthday { get; set; }
        public string qq { get; set; }
        public string email { get; set; }
        public string address { get; set; }
        public string remarks { get; set; }
        /// <summary>
        /// Not nullable, so an unset value defaults to DateTime.MinValue.
        /// </summary>
        public DateTime createdDate { get; set; }
        public string createUserCompany { get; set; }
        public string password { get; set; }
        /// <summary>
        /// credit, active and enable are plain ints, and nothing here gives their values a meaning.
        /// </summary>
        public int credit { get; set; }
        public int active { get; set; }
        public int enable { get; set; }
        public DateTime? expiryDate { get; set; }
        public string icCardIdNumber { get; set; }
        public long guiderUid { get; set; }
        /// <summary>
        /// Nullable link to another customer's uid, whereas guiderUid above defaults to 0 when
        /// unset.
        /// </summary>
        public long? linkCustomerUid { get; set; }
        public ExtInfo extInfo { get; set; }
    }

    class ExtInfo
    {
        public int? sex { get; set; }
        public string nickName { get; set; }
        public DateTime? lunarBirthday { get; set; }
    }
}
