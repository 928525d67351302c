namespace PosTouch
{
    /// <summary>
    /// The error code and message CustomerManagerEx reads from a peltalin-api reply (held in no part).
    /// </summary>
    partial class JsonResult
    {
        /// <summary>Server error code (9009 is accepted as success by the recharge calls).</summary>
        public int ErrorCode { get; set; }

        /// <summary>The server messages as one text, or null when there are none; setting it
        /// leaves that one message (CashierManagerEx's log-in checks).</summary>
        public string Message
        {
            get { return Messages == null ? null : string.Join(";", Messages); }
            set { Messages = value == null ? null : new[] { value }; }
        }
    }
}
