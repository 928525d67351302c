/*
 * Pairs a message type with a last id and a last time.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public class NotifyFlag
    {
        public int messageType { get; set; }
        public long lastId { get; set; }
        public DateTime? lastTime { get; set; }
    }
}
