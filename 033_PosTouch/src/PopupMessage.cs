/*
 * Serializable popup notification: an id, owner uid, title, message, link, an optional spoken text
 * and time fields. `New` fills the core fields for a freshly created message.
 */
namespace PosTouch
{
    using PeltaLin;
    using PeltaLin.Infrastructure.Data;
    using System;

    [Serializable]
    public class PopupMessage
    {
        public long id { get; set; }

        public long uid { get; set; }

        public string message { get; set; }

        public string url { get; set; }

        public string title { get; set; }

        public DateTime createTime { get; set; }

        public DateTime? createdDatetime { get; set; }

        public DateTime? endDatetime { get; set; }

        public int clientPrintNotify { get; set; }

        public string ttsMessage { get; set; }

        /// <summary>
        /// A null `id` draws a new one from `UIdGenerator`. `createTime` is stamped with local
        /// time. `createdDatetime`, `endDatetime`, `uid` and the print and speech fields are left
        /// untouched.
        /// </summary>
        public void New(long? id, string title, string msg, string url)
        {
            this.id = id ?? UIdGenerator.CreateNew();
            this.message = msg;
            this.title = title;
            this.url = url;
            this.createTime = DateTime.Now;
        }
    }
}
