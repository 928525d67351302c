/*
 * Holds one stock-flow remark option for an account: its text content, an enable status code and
 * an operation time. The accessors read and write their fields with no validation.
 */
using System;
namespace cn.dalrerio.peltalin.sync.entity
{
	public class SyncStockflowRemarksOption : Entity
	{
		private int _userId;
		/// <summary>
		/// 帐号id
		/// </summary>
		public virtual int userId
		{
			get { return _userId; }
			set { _userId = value; }
		}
		private long _uid;
		/// <summary>
		/// uid
		/// </summary>
		public virtual long uid
		{
			get { return _uid; }
			set { _uid = value; }
		}

		private string _content;
		/// <summary>
		/// 内容
		/// </summary>
		public virtual string content
		{
			get { return _content; }
			set { _content = value; }
		}

		/// <summary>
		/// The setter takes any int; nothing here limits it to the 0, 1 and 2 codes described
		/// below.
		/// </summary>
		private int _enable;
		/// <summary>
		/// 是否启用,1=启用 0=停用 2=删除，客户端显示时只查询1=的数据,如果是2=删除的查询后本地删除
		/// </summary>
		public virtual int enable
		{
			get { return _enable; }
			set { _enable = value; }
		}

		/// <summary>
		/// Until set, this holds DateTime.MinValue, the default for the struct.
		/// </summary>
		private System.DateTime _datetime;
		/// <summary>
		/// 操作时间
		/// </summary>
		public virtual System.DateTime datetime
		{
			get { return _datetime; }
			set { _datetime = value; }
		}


	}
}
