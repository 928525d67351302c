using System;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A pet registered for a customer (row of customerPet).
    /// </summary>
    [Serializable]
    public class CustomerPet
    {
        public CustomerPet()
        {
        }

        /// <summary>
        /// A pet being added (isNew): a fresh uid, enabled, created and updated now.
        /// </summary>
        public CustomerPet(bool isNew)
        {
            if (isNew)
            {
                uid = UIdGenerator.CreateNew();
                enable = 1;
                createDateTime = DateTime.Now;
                updateDateTime = createDateTime;
            }
        }

        public long uid { get; set; }

        public long cashierUid { get; set; }

        public long customerUid { get; set; }

        public string petName { get; set; }

        public int petType { get; set; }

        public int petSex { get; set; }

        public int beSterilized { get; set; }

        public DateTime? petBirthDay { get; set; }

        public string remark { get; set; }

        /// <summary>The pet's weight, in weightUnit.</summary>
        public decimal weight { get; set; }

        public string weightUnit { get; set; }

        public int enable { get; set; }

        public DateTime createDateTime { get; set; }

        public DateTime updateDateTime { get; set; }
    }
}
