using System;
using System.Collections.Generic;

namespace PosTouch
{
    /// <summary>
    /// The pass products (次卡) the store sells: the products of the enabled PassProductPromotion
    /// rows.
    /// </summary>
    public static class PassProductPromotionService
    {
        public static List<long> GetProductUids()
        {
            var uids = new List<long>();
            using (var reader = PosTouch.DAL.DBHelper.GetReader("SELECT DISTINCT productUid FROM PassProductPromotion WHERE enable IS NULL OR enable = 1"))
            {
                while (reader.Read())
                {
                    if (reader["productUid"] != DBNull.Value)
                    {
                        uids.Add(Convert.ToInt64(reader["productUid"]));
                    }
                }
            }
            return uids;
        }
    }
}
