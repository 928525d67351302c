using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A pet registered for a customer (row of customerPet).
    /// </summary>
    [Serializable]
    public class CustomerPet
    {
        public long uid { get; set; }

        public long cashierUid { get; set; }

        public long customerUid { get; set; }

        public string petName { get; set; }

        public int petType { get; set; }

        public int petSex { get; set; }

        public int beSterilized { get; set; }

        public DateTime? petBirthDay { get; set; }

        public string remark { get; set; }

        public int enable { get; set; }

        public DateTime createDateTime { get; set; }

        public DateTime updateDateTime { get; set; }
    }
}
