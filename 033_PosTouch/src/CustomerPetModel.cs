/*
 * Request bodies for saving a member's pet and for adding a pet type under a parent type. Each
 * type has a bare constructor plus one that copies the owner's credentials. CustomerPetModel also
 * has a third constructor that attaches the CustomerPet object.
 */
using System;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class CustomerPetModel : BaseApiModel
    {
        public CustomerPetModel()
        {

        }

        public CustomerPetModel(Owner vUser)
        {
            account = vUser.Account;
            password = vUser.Password;
        }

        public CustomerPetModel(Owner vUser, CustomerPet customerPet)
        {
            account = vUser.Account;
            password = vUser.Password;
            petInfo = customerPet;
        }

        /// <summary>
        /// 宠物信息
        /// </summary>
        public CustomerPet petInfo { get; set; }
    }

    [Serializable]
    class CustomerAddPetTypeModel : BaseApiModel
    {
        public CustomerAddPetTypeModel()
        {

        }

        public CustomerAddPetTypeModel(Owner vUser)
        {
            account = vUser.Account;
            password = vUser.Password;
        }

        /// <summary>
        /// The parent type id under which petTypeName is added. It is 0 if the caller never sets
        /// it.
        /// </summary>
        public int petParentId { get; set; }

        public string petTypeName { get; set; }
    }
}
