/*
 * Holds a cashier record on top of the shared user fields, builds one from a database row, and
 * keeps one process-wide current cashier. Create maps each named column of the row onto a property
 * and leaves SdkCashierAuths unset, so that list stays null until something assigns it. Current is
 * a lazily created static instance shared by every caller, and SecurityContext.Cashier reads this
 * same instance.
 */
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public partial class Cashier : UserBase
    {
        private string jobNumber;
        public string JobNumber
        {
            get { return jobNumber; }
            set { jobNumber = value; }
        }

        private string password;
        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        private int authFrontend;
        public int AuthFrontend
        {
            get { return authFrontend; }
            set { authFrontend = value; }
        }

        private int authBackend;
        public int AuthBackend
        {
            get { return authBackend; }
            set { authBackend = value; }
        }

        private List<CashierAuth> sdkCashierAuths;
        public List<CashierAuth> SdkCashierAuths
        {
            get { return sdkCashierAuths; }
            set { sdkCashierAuths = value; }
        }

        /// <summary>
        /// Backing store for Current; setting it to null makes the next read of Current create a
        /// fresh empty Cashier instead of returning null.
        /// </summary>
        private static Cashier current;
        public static Cashier Current
        {
            get
            {
                if (current == null)
                {
                    current = new Cashier();
                }

                return current;
            }
            set { current = value; }
        }

        public DateTime LastLoginTime { get; set; }

        /// <summary>
        /// Nullable; Create reads it with GetNullableValue, while the other numeric columns use
        /// GetValue.
        /// </summary>
        private int? limitProductAuth = null;

		public int? LimitProductAuth { get => limitProductAuth; set => limitProductAuth = value; }



		public static Cashier Create(DataRow row)
		{
			return new Cashier
			{
				UId = row.GetValue<long>("uId"),
				AuthBackend = row.GetValue<int>("authBackend"),
				AuthFrontend = row.GetValue<int>("authFrontend"),
				CreatedDatetime = row.GetValue<DateTime>("createdDatetime"),
				Enable = row.GetValue<long>("enable"),
				JobNumber = row.GetValue<string>("jobNumber"),
				Name = row.GetValue<string>("name"),
				Password = row.GetValue<string>("password"),
				UserId = row.GetValue<long>("userId"),
				Tel = row.GetValue<string>("tel"),
				UpdatedDatetime = row.GetValue<DateTime>("updatedDatetime"),
				LimitProductAuth = row.GetNullableValue<int>("limitProductAuth")
			};

		}
	}
}
