/*
 * Deserialization shapes for a listing of account records. A wrapper holds a string status, a
 * message and the list of SdkStoreLevel entries. Each entry holds contact and company details, app
 * id and key, user type, account level and enable flags. It also links the account to its
 * hierarchy through its top, second and third level ancestor ids and its direct parent's id and
 * account.
 */
using System;
using System.Collections.Generic;

namespace PosTouch
{
    [Serializable]
    class SdkStoreLevels
    {
        public string Status { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// Entries returned by the call; read Status and Message before using them.
        /// </summary>
        public List<SdkStoreLevel> data { get; set; }
    }

    [Serializable]
    class SdkStoreLevel
    {
        public long id { get; set; }
        public string account { get; set; }
        public string password { get; set; }
        public string email { get; set; }
        public string address { get; set; }
        public string tel { get; set; }
        public string company { get; set; }
        public string industry { get; set; }
        public string ip { get; set; }
        public DateTime createdDatetime { get; set; }
        /// <summary>
        /// vip and enable are kept as ints, not bools.
        /// </summary>
        public int vip { get; set; }
        public int enable { get; set; }
        public string source { get; set; }
        public string appId { get; set; }
        public string appKey { get; set; }
        public int userType { get; set; }
        /// <summary>
        /// These three fields give the ancestors at fixed depths, and parentUserId gives the
        /// immediate parent.
        /// </summary>
        public long topLevelParentUserId { get; set; }
        public long secondLevelParentUserId { get; set; }
        public long thirdLevelParentUserId { get; set; }
        public int accountLevel { get; set; }
        public long parentUserId { get; set; }
        public string parentAccount { get; set; }
        public long productRequestTargetUserId { get; set; }
    }
}
