/*
 * Stores a user id, uid and name for a rule; each virtual property returns or replaces its field
 * as given, with no validation.
 */
namespace cn.dalrerio.peltalin.sync.entity
{
	public class SyncRecommenDationRule : Entity {
		private int _userId;
		private long _uid;
		private string _name;
		public virtual int userId {
			get {
				return _userId;
			}

			set {
				_userId =  value;
			}
		}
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
	}
}
