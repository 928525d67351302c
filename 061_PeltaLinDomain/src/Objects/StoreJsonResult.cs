/*
 * Serializable store API reply holding a status, message texts and a nested Oper result with a
 * state, a dirty flag and an error code. GetMsg turns the reply into one display string.
 */
using System;

namespace PeltaLin.Domain.Objects
{
	[Serializable]
	public class StoreJsonResult
	{
		private ResStatus status;

		public ResStatus Status
		{
			get { return status; }
			set { status = value; }
		}

		private string[] messages;

		public string[] Messages
		{
			get { return messages; }
			set { messages = value; }
		}

		private Oper result;

		public Oper Result
		{
			get { return result; }
			set { result = value; }
		}

		/// <summary>
		/// On success it returns the fixed success text and ignores Messages. Otherwise the
		/// messages are joined with ';', so {"a","b"} gives "a;b", and null Messages gives the
		/// unknown-error text.
		/// </summary>
		public string GetMsg()
		{
			if (this.status == ResStatus.success)
				return "成功";
			return Messages == null ? "未知异常消息" : string.Join(";", Messages);
		}

		[Serializable]
		public class Oper
		{
			private string state;

			public string State
			{
				get { return state; }
				set { state = value; }
			}

			public int IsDirty { get; set; }

			public string errorCode { get; set; }
		}


	}
}
