/*
 * Links a promotion rule to a customer category as one record with its own uid. Each side is named
 * by a pair: an account id and a uid. Unlike the other records in this namespace, it stores
 * account ids as long. Every accessor just passes its value through without checks.
 */
namespace cn.dalrerio.peltalin.sync.entity
{
	public class SyncPromotionRuleCustomerCategory : Entity
	{
		
		private long _uid;
		/// <summary>
		/// uid
		/// </summary>
		public virtual long uid
		{
			get { return _uid; }
			set { _uid = value; }
		}

        /// <summary>
        /// ruleUserId and ruleUid together identify the rule side of the link.
        /// </summary>
        private long _ruleUserId;
        /// <summary>
        /// ruleUserId
        /// </summary>
        public virtual long ruleUserId
        {
            get { return _ruleUserId; }
            set { _ruleUserId = value; }
        }

        private long _ruleUid;
        /// <summary>
        /// ruleUid
        /// </summary>
        public virtual long ruleUid
        {
            get { return _ruleUid; }
            set { _ruleUid = value; }
        }

        /// <summary>
        /// customerUserId and customerCategoryUid together identify the customer category side.
        /// </summary>
        private long _customerUserId;
        /// <summary>
        /// customerUserId
        /// </summary>
        public virtual long customerUserId
        {
            get { return _customerUserId; }
            set { _customerUserId = value; }
        }

        private long _customerCategoryUid;
        /// <summary>
        /// customerCategoryUid
        /// </summary>
        public virtual long customerCategoryUid
        {
            get { return _customerCategoryUid; }
            set { _customerCategoryUid = value; }
        }
	}
}
