/*
 * Carries a parent id and a new pet type name, with the account and password taken from an Owner.
 */
using System;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class CustomerAddPetTypeModel : BaseApiModel
    {
        public CustomerAddPetTypeModel() {}

        /// <summary>
        /// vUser must not be null, or reading its Account throws.
        /// </summary>
        public CustomerAddPetTypeModel(Owner vUser)
        {
            account = vUser.Account;
            password = vUser.Password;
        }

        public int petParentId { get; set; }

        public string petTypeName { get; set; }
    }
}
