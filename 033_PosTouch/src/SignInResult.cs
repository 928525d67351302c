/*
 * Sign-in response that extends JsonResult with the user id, a VIP level, a master-account flag
 * and a user-group-parent indicator. Each of these is a plain property over its own field.
 */
using System;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure;
using PeltaLin.Persistence;
using Newtonsoft.Json;
using System.Transactions;
using PeltaLin.Domain.Services;

namespace PosTouch
{
    [Serializable]
    class SignInResult:JsonResult
    {
        private string userId;

        public string UserId
        {
            get { return userId; }
            set { userId = value; }
        }

        private int vip;


        public int Vip
        {
            get { return vip; }
            set { vip = value; }
        }

        bool isMaster;


        public bool IsMaster
        {
            get { return isMaster; }
            set { isMaster = value; }
        }

        private int isUserGroupParent;


        /// <summary>
        /// Stored as an int, not a bool, unlike IsMaster.
        /// </summary>
        public int IsUserGroupParent
        {
            get { return isUserGroupParent; }
            set { isUserGroupParent = value; }
        }

    }
}
