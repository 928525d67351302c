/*
 * Models one kitchen ticket: a destination address, a list of content entries that each pair
 * display text with raw bytes, and an attached KdsLog record.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    class KitchenTicket
    {
        public KitchenTicket()
        {

        }

        /// <summary>
        /// Neither constructor sets Contents or KdsLog, so callers must assign them before using
        /// them.
        /// </summary>
        public KitchenTicket(string address)
        {
            this.Address = address;
        }

        public string Address { get; set; }

        public List<Content> Contents { get; set; }

        public KdsLog KdsLog { get; set; }

        public class Content
        {
            public string Text { get; set; }
            public byte[] Value { get; set; }
        }
    }
}
