/*
 * Keeps a user id, uid and name; the virtual accessors read and write their fields directly, so a
 * null name is stored as is.
 */
namespace cn.dalrerio.peltalin.sync.entity
{
	public class SyncUserLabelPrinter : Entity {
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
