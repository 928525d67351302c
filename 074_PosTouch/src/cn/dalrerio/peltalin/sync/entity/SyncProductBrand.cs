/*
 * Holds a product brand record for an account as plain data. Each property reads and writes its
 * own private field with no checks.
 */
namespace cn.dalrerio.peltalin.sync.entity
{
	public class SyncProductBrand : Entity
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


		/// <summary>
		/// The name stays null until set, since the field has no default.
		/// </summary>
		private string _name;
		/// <summary>
		/// 名称
		/// </summary>
		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}
	}
}
