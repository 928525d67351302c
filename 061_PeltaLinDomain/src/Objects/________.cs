/*
 * Holds two guider records: a position with a name and a sort order, and a schedule rule item. The
 * item points to its rule through ruleUserId and ruleUid and gives an hour range from hourStart to
 * hourEnd under an hourType.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 导购员岗位
    /// </summary>
    [Serializable]
	public class GuiderPosition
    {
		public long uid { get; set; }
		public int userId { get; set; }
		public string name { get; set; }
		public int orderIndex { get; set; }
		public DateTime createdDateTime { get; set; }
	}

    /// <summary>
    /// 导购员-日程安排-明细项
    /// </summary>
	[Serializable]
    public class GuiderScheduleRuleItem
    {
		public int id { get; set; }
		/// <summary>
		/// The backing fields only pass values through, so the setters accept any hour, type or
		/// date without checks.
		/// </summary>
		private int _ruleUserId;
		public int ruleUserId
		{
			get { return _ruleUserId; }
			set { _ruleUserId = value; }
		}
		private long _ruleUid;
		public long ruleUid
		{
			get { return _ruleUid; }
			set { _ruleUid = value; }
		}
		private short _hourType;
		public short hourType
		{
			get { return _hourType; }
			set { _hourType = value; }
		}
		private int _hourStart;
		public int hourStart
		{
			get { return _hourStart; }
			set { _hourStart = value; }
		}
		private int _hourEnd;
		public int hourEnd
		{
			get { return _hourEnd; }
			set { _hourEnd = value; }
		}
		private DateTime _createdDatetime;
		public DateTime createdDatetime
		{
			get { return _createdDatetime; }
			set { _createdDatetime = value; }
		}
		/// <summary>
		/// Nullable, unlike createdDatetime, so this value may be null.
		/// </summary>
		private DateTime? _updatedDatetime;
		public DateTime? updatedDatetime
		{
			get { return _updatedDatetime; }
			set { _updatedDatetime = value; }
		}
    }
}
