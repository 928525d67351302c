/*
 * SdkStoreLevels declares its own Status and Message strings next to a data list of SdkStoreLevel
 * records, rather than deriving from JsonResult as SdkStores does. Each SdkStoreLevel holds
 * account and contact details, channel values, and a chain of upstream user ids with its own level
 * and parent.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class SdkStoreLevels
    {
        public string Status { get; set; }
        public string Message { get; set; }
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
        public int vip { get; set; }

        //是否启用
        public int enable { get; set; }
        //分级注册来源
        public string source { get; set; }
        //所属渠道标识
        public string appId { get; set; }
        //渠道验证码
        public string appKey { get; set; }

        /// <summary>
        /// userType and accountLevel are plain ints, and this class puts no range on them.
        /// </summary>
        public int userType { get; set; }

        //最上级上游的UserId
        public long topLevelParentUserId { get; set; }
        //第2级上游的UserId
        public long secondLevelParentUserId { get; set; }
        //第3级上游的UserId
        public long thirdLevelParentUserId { get; set; }

        public int accountLevel { get; set; }

        /// <summary>
        /// A field separate from the three upstream ids above. Nothing here keeps it equal to any
        /// of them, and an unset id reads 0.
        /// </summary>
        public long parentUserId { get; set; }

        //上级账号
        public string parentAccount { get; set; }

        /// <summary>
        /// A long that reads 0 when it is not set.
        /// </summary>
        public long productRequestTargetUserId { get; set; }
    }
}
