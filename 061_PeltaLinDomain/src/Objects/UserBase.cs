/*
 * Serializable base for user records such as Cashier, holding ids, name, phone, enable flag and
 * create and update times behind plain properties.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class UserBase
    {
        #region privatefields
        private long uId;
        private long userId;
        private string name;
        private string tel;
        private long enable;
        private DateTime createdDatetime;
        private DateTime updatedDatetime;
        #endregion

        #region publicproperties
		/// <summary>
		/// UId and UserId are separate ids; Cashier.Create fills them from the uId and userId
		/// columns respectively.
		/// </summary>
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

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public string Tel
		{
			get { return tel; }
			set { tel = value; }
		}

		/// <summary>
		/// Enable is a long; Cashier.Create reads it with GetValue&lt;long&gt;.
		/// </summary>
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
		#endregion
	}
}
