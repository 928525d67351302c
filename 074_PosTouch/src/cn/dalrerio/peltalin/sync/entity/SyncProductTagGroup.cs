/*
 * Holds a product tag group record for an account. It adds a sort position and a group type to the
 * userId, uid and name fields, and each accessor only passes its value through.
 */
namespace cn.dalrerio.peltalin.sync.entity
{
	public class SyncProductTagGroup : Entity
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

		private string _name;
		/// <summary>
		/// 名称
		/// </summary>
		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}
		/// <summary>
		/// Nullable, so a group can have no sort position at all. It stays null until set.
		/// </summary>
		private int? _orderIndex;
		/// <summary>
		/// 排序
		/// </summary>
		public virtual int? orderIndex
		{
			get { return _orderIndex; }
			set { _orderIndex = value; }
		}
		/// <summary>
		/// The setter accepts any short, not only the 0 and 1 codes listed below.
		/// </summary>
		private short _groupType;
		/// <summary>
		/// 商品标签分组类型：0=商品分类标签分组 1=商品属性标签分组
		/// </summary>
		public virtual short groupType
		{
			get { return _groupType; }
			set { _groupType = value; }
		}

	}
}
