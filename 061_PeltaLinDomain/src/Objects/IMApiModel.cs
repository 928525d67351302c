/*
 * Base for instant-message requests. Construction stamps msgId with the current UTC milliseconds
 * since the Unix epoch. toUser always appends the ToApp suffix, either to the explicitly set user
 * or, when none is set, to Account.
 */
using System;
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    public class IMApiModel : BaseApiModel
    {
        public string ToApp { get; set; } = "@sh";
        public IMApiModel()
        {
            var msgId = ((long)(DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds).ToString();
            this.msgId = msgId;
        }

        private string _toUser;
        public string toUser
        {
            get {
                // A null or empty _toUser falls back to Account. With _toUser set to "1001" and
                // the default ToApp, the result is 1001@sh.
                if (string.IsNullOrEmpty(_toUser))
                    return Account + ToApp;
                else
                    return _toUser + ToApp;
            }
            set {
                _toUser = value;
            }
        }
        public string appType { get; set; }
        public string msgId { get; set; }
        public string noticeType { get; set; }
        public string title { get; set; }
        public string offlineMsg { get; set; }
        public Object extInfo { get; set; }

    }

}
