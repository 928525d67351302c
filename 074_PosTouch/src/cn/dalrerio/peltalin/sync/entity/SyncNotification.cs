/*
 * Groups a notification's user id, uid, title, message and two timestamps behind virtual
 * properties that only store and return their fields; no setter validates or converts its value.
 */
using System;

namespace cn.dalrerio.peltalin.sync.entity
{
	public class SyncNotification : Entity {
		private int _userId;
		private long _uid;
		private string _title;
		private string _message;
		/// <summary>
		/// Nullable, so a missing end time is null.
		/// </summary>
		private DateTime? _endDatetime;
		/// <summary>
		/// Not nullable, so if never set it holds DateTime.MinValue.
		/// </summary>
		private DateTime _createdDatetime;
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
		public virtual string title {
			get {
				return _title;
			}

			set {
				_title =  value;
			}
		}
		public virtual string message {
			get {
				return _message;
			}

			set {
				_message =  value;
			}
		}
		public virtual DateTime? endDatetime {
			get {
				return _endDatetime;
			}

			set {
				_endDatetime =  value;
			}
		}
		public virtual DateTime createdDatetime {
			get {
				return _createdDatetime;
			}

			set {
				_createdDatetime =  value;
			}
		}
	}
}
