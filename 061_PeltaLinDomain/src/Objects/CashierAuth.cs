/*
 * Binds a cashier to an authority with an enable flag and timestamps, and can carry full Cashier
 * and Auth objects whose UIDs override the stored ones.
 */
using System;

namespace PeltaLin.Domain.Objects
{
	[Serializable]
	public class CashierAuth
	{
		#region privatefields
		private long uId;
		private long userId;
		private long cashierUId;
		private long authUId;
		private long enable;
		private DateTime createdDatetime;
		private DateTime updatedDatetime;
		private Cashier sdkCashier;
		private Auth sdkAuth;
		#endregion

		#region publicproperties
		public long UId
		{
			get { return uId; }
			set { uId = value; }
		}

		public long UserId
		{
			get { return userId; }
			set { userId = value; }
		}

		public long CashierUId
		{
			// Returns SdkCashier.UId when SdkCashier is set and its UId is non-zero, else the
			// stored value; e.g. stored 5 with SdkCashier.UId 9 reads 9, while SdkCashier.UId 0
			// reads 5.
			get { return sdkCashier == null || sdkCashier.UId == 0 ? cashierUId : sdkCashier.UId; }
			set { cashierUId = value; }
		}

		public long AuthUId
		{
			// Same rule, using SdkAuth; the setter writes only the backing field, so setting it
			// shows no effect while SdkAuth carries a non-zero UId.
			get { return sdkAuth == null || sdkAuth.UId == 0 ? authUId : sdkAuth.UId; }
			set { authUId = value; }
		}

		public long Enable
		{
			get { return enable; }
			set { enable = value; }
		}

		public DateTime CreatedDatetime
		{
			get { return createdDatetime; }
			set { createdDatetime = value; }
		}

		public DateTime UpdatedDatetime
		{
			get { return updatedDatetime; }
			set { updatedDatetime = value; }
		}

		public Cashier SdkCashier
		{
			get { return sdkCashier; }
			set { sdkCashier = value; }
		}

		public Auth SdkAuth
		{
			get { return sdkAuth; }
			set { sdkAuth = value; }
		}

		#endregion
	}
}
