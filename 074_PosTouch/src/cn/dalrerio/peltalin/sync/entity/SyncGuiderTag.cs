/*
 * Carries a uid, a name and an optional order index through virtual properties that just store and
 * return their backing fields.
 */
namespace cn.dalrerio.peltalin.sync.entity
{
	public class SyncGuiderTag : Entity {
		private long _uid;
		private string _name;
		/// <summary>
		/// Nullable, so an unset order index reads null rather than 0.
		/// </summary>
		private int? _orderIndex;
		public virtual long uid {
			get {
				return _uid;
			}

			set {
				_uid =  value;
			}
		}
		public virtual string name {
			get {
				return _name;
			}

			set {
				_name =  value;
			}
		}
		public virtual int? orderIndex {
			get {
				return _orderIndex;
			}

			set {
				_orderIndex =  value;
			}
		}
	}
}
