/*
 * Holds one criterion tied to a rule through ruleUid, naming an entity by a type string and a key
 * plus an include flag; the virtual properties only wrap their fields.
 */
namespace cn.dalrerio.peltalin.sync.entity
{
	public class SyncRecommenDationCriteria : Entity {
		private long _uid;
		private long _ruleUid;
		private string _entityType;
		private long _entityKey;
		/// <summary>
		/// A plain int with no range check; if never set it reads 0.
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
		public virtual long ruleUid {
			get {
				return _ruleUid;
			}

			set {
				_ruleUid =  value;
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
