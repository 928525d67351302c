/*
 * Links one product uid to one product tag uid for a user id and keeps a creation time; each
 * virtual property simply wraps its field with no checks.
 */
using System;

namespace cn.dalrerio.peltalin.sync.entity
{
	public class SyncProductTagMapping : Entity {
		private int _userId;
		private long _productUid;
		private long _productTagUid;
		/// <summary>
		/// Not nullable, so an unset value reads DateTime.MinValue.
		/// </summary>
		private DateTime _createdDateTime;
		public virtual int userId {
			get {
				return _userId;
			}

			set {
				_userId =  value;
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
		public virtual long productTagUid {
			get {
				return _productTagUid;
			}

			set {
				_productTagUid =  value;
			}
		}
		public virtual DateTime createdDateTime {
			get {
				return _createdDateTime;
			}

			set {
				_createdDateTime =  value;
			}
		}
	}
}
