/*
 * Pairs a rule uid with a product uid under its own uid; every property is a virtual pass-through
 * to its field with no checks.
 */
namespace cn.dalrerio.peltalin.sync.entity
{
	public class SyncRecommenDationProduct : Entity {
		private long _uid;
		private long _ruleUid;
		private long _productUid;
		public virtual long uid {
			get {
				return _uid;
			}

			set {
				_uid =  value;
			}
		}
		public virtual long ruleUid {
			get {
				return _ruleUid;
			}

			set {
				_ruleUid =  value;
			}
		}
		public virtual long productUid {
			get {
				return _productUid;
			}

			set {
				_productUid =  value;
			}
		}
	}
}
