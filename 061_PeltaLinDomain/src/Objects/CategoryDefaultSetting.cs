/*
 * Holds per-category default flags for products, read from a data row. Create maps each column of
 * the same name onto a property through the GetValue extension, and the flag columns are read as
 * int rather than bool.
 */
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class CategoryDefaultSetting
    {
        public long id { get; set; }
        public long categoryUserId { get; set; }
        public long categoryUid { get; set; }
        public int isFixedProduct { get; set; }
        public int isNeedWeighing { get; set; }
        public int isPriceNow { get; set; }
        public int isNoStock { get; set; }
        public int isHideInPos { get; set; }
        public int isHideInSelfServiceKiosk { get; set; }
        public int isGiftProduct { get; set; }

        /// <summary>
        /// Reads all ten columns by their exact names into a new instance. What happens for a
        /// missing or null column depends on GetValue.
        /// </summary>
        public static CategoryDefaultSetting Create(DataRow row)
        {
            return new CategoryDefaultSetting()
            { 
                id = row.GetValue<long>("id"),
                categoryUserId = row.GetValue<long>("categoryUserId"),
                categoryUid = row.GetValue<long>("categoryUid"),
                isFixedProduct = row.GetValue<int>("isFixedProduct"),
                isNeedWeighing = row.GetValue<int>("isNeedWeighing"),
                isPriceNow = row.GetValue<int>("isPriceNow"),
                isNoStock = row.GetValue<int>("isNoStock"),
                isHideInPos = row.GetValue<int>("isHideInPos"),
                isHideInSelfServiceKiosk = row.GetValue<int>("isHideInSelfServiceKiosk"),
                isGiftProduct = row.GetValue<int>("isGiftProduct")
            };
        }
    }
}
