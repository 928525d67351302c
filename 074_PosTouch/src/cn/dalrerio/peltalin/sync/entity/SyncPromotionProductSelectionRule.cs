/*
 * Holds only a user id and a uid, each behind a virtual property that reads or writes its field
 * unchanged.
 */
namespace cn.dalrerio.peltalin.sync.entity
{
	public class SyncPromotionProductSelectionRule : Entity {
		private int _userId;
		private long _uid;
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
	}
}
