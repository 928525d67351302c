/*
 * Holds one selection rule item as five plain fields behind virtual get/set properties, with no
 * checks or logic; each property reads or writes its own backing field and nothing else.
 */
namespace cn.dalrerio.peltalin.sync.entity
{
	public class SyncGuiderProductSelectionRuleItem : Entity {
		private long _uid;
		private long _guiderUid;
		private string _entityType;
		private long _entityKey;
		/// <summary>
		/// Stored as a raw int with no range check; if never set it reads 0.
		/// </summary>
		private int _includeType;
		public virtual long uid {
			get {
				return _uid;
			}

			set {
				_uid =  value;
			}
		}
		public virtual long guiderUid {
			get {
				return _guiderUid;
			}

			set {
				_guiderUid =  value;
			}
		}
		public virtual string entityType {
			get {
				return _entityType;
			}

			set {
				_entityType =  value;
			}
		}
		public virtual long entityKey {
			get {
				return _entityKey;
			}

			set {
				_entityKey =  value;
			}
		}
		public virtual int includeType {
			get {
				return _includeType;
			}

			set {
				_includeType =  value;
			}
		}
	}
}
