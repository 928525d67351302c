/*
 * Wraps one growth measurement for a customer baby, with the owner's account and password set in
 * the fields inherited from BaseApiModel.
 */
using PeltaLin.Domain.Objects;
using System;

namespace PosTouch
{
    [Serializable]
    class BabyGrowUpRecordRequestModel : BaseApiModel
    {
        public BabyGrowUpRecordRequestModel(Owner vUser)
        {
            this.account = vUser.Account;
            this.password = vUser.Password;
        }

        public GrowUpRecord growUpRecord { get; set; }
    }

    class GrowUpRecord
    {
        public long uid { get; set; }

        public long customerBabyUid { get; set; }

        public decimal weight { get; set; }

        public decimal hight { get; set; }

        /// <summary>
        /// Nullable, so a record can leave the measurement date unset.
        /// </summary>
        public DateTime? measurementDate { get; set; }
    }
}
