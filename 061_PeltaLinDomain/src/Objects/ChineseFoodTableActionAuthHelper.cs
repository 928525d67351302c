/*
 * Builds cashier permission checks for table actions, limited to the six keys in
 * tableActionAuthKeys; each named Create...Verify method forwards a fixed key to CreateVerify,
 * which rejects any other key and otherwise pairs the key with true and 1L.
 */
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    public static class ChineseFoodTableActionAuthHelper
    {
        private static readonly CashierAuthKey[] tableActionAuthKeys = new[]
        {
            CashierAuthKey.OpenTable,
            CashierAuthKey.ChangeTable,
            CashierAuthKey.LorroDor,
            CashierAuthKey.ChaiTai,
            CashierAuthKey.ClearTable,
            CashierAuthKey.SetTableGuider
        };

        public static IEnumerable<CashierAuthKey> GetAllAuthKeys()
        {
            // Returns a copy, so callers cannot change the private allow-list through the returned
            // sequence.
            return tableActionAuthKeys.ToArray();
        }

        public static CashierAuthVerify CreateVerify(CashierAuthKey authKey)
        {
            // A key outside the list throws ArgumentException naming authKey instead of producing
            // a check, so a new table action needs its key added to the array first.
            if (!tableActionAuthKeys.Contains(authKey))
            {
                throw new System.ArgumentException("Unsupported Chinese food table action auth key.", "authKey");
            }

            return new CashierAuthVerify(authKey, true, 1L);
        }

        public static CashierAuthVerify CreateOpenTableVerify()
        {
            return CreateVerify(CashierAuthKey.OpenTable);
        }

        public static CashierAuthVerify CreateChangeTableVerify()
        {
            return CreateVerify(CashierAuthKey.ChangeTable);
        }

        public static CashierAuthVerify CreateLorroDorVerify()
        {
            return CreateVerify(CashierAuthKey.LorroDor);
        }

        public static CashierAuthVerify CreateChaiTaiVerify()
        {
            return CreateVerify(CashierAuthKey.ChaiTai);
        }

        public static CashierAuthVerify CreateClearTableVerify()
        {
            return CreateVerify(CashierAuthKey.ClearTable);
        }

        public static CashierAuthVerify CreateSetTableGuiderVerify()
        {
            return CreateVerify(CashierAuthKey.SetTableGuider);
        }
    }
}
