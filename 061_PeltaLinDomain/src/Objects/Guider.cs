/*
 * Guider holds a sales guide's profile on top of UserBase. Create builds one from a DataRow, and
 * ToSaleGuider copies its uid, job number, name and designation into a SaleGuider.
 */
using System;
using System.Data;
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class Guider : UserBase
    {
        public string PhotoPath { get; set; }

        public string Remarks { get; set; }

        public int LimitGuideProduct { get; set; }

        public string JobNumber { get; set; }

        public bool IsDesignated { get; set; }

        public string GuiderStatus { get; set; }

        /// <summary>
        /// Each column is read with a typed default as the second argument, and column names are
        /// looked up exactly as written here, including the capitalised GuiderStatus and JobNumber.
        /// IsDesignated is not read, so a guider built here keeps false.
        /// </summary>
        internal static Guider Create(DataRow row)
        {
            return new Guider
            {
                UId = row.GetValue("uId", 0L),
                Enable = row.GetValue("enable", 0L),
                GuiderStatus = row.GetValue("GuiderStatus", default(string)),
                JobNumber = row.GetValue("JobNumber", default(string)),
                LimitGuideProduct = row.GetValue("limitGuideProduct", 0),
                PhotoPath = row.GetValue("photoPath", default(string)),
                Name = row.GetValue("name", default(string)),
                Remarks = row.GetValue("remarks", default(string)),
                CreatedDatetime = row.GetValue("createdDatetime", default(DateTime)),
                Tel = row.GetValue("tel", default(string)),
                UserId = row.GetValue("userId", 0L),
                UpdatedDatetime = row.GetValue("updatedDatetime", default(DateTime))
            };
        }

        /// <summary>
        /// GuiderType depends only on IsDesignated: true gives DESIGNATED and false gives RANDOM. A
        /// guider from Create therefore maps to RANDOM unless IsDesignated is set afterwards.
        /// </summary>
        public SaleGuider ToSaleGuider()
        {
            return new SaleGuider
            {
                GuiderUid = UId,
                GuiderJobNumber = JobNumber,
                GuiderName = Name,
                GuiderType = IsDesignated ? SaleGuiderType.DESIGNATED : SaleGuiderType.RANDOM
            };
        }
    }
}
