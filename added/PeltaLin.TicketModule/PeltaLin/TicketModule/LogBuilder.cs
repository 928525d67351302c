using System.Collections.Generic;
using System.Text;

namespace PeltaLin.TicketModule
{
    /// <summary>
    /// One line of the ticket operations' log: the ticket it belongs to, then its tags and
    /// messages in the order they were added. Written from its callers in this module
    /// (Logger.Info(LogBuilder.Create(ticketSn).AddDescriptionTag(...).AddMessage(...))), like the
    /// payment module's LogBuilder.
    /// </summary>
    internal class LogBuilder
    {
        private readonly string _ticketSn;
        private readonly List<string> _parts = new List<string>();

        private LogBuilder(string ticketSn)
        {
            _ticketSn = ticketSn;
        }

        public static LogBuilder Create(string ticketSn)
        {
            return new LogBuilder(ticketSn);
        }

        public LogBuilder AddDescriptionTag(string tag)
        {
            _parts.Add(string.Format("#{0}", tag));
            return this;
        }

        public LogBuilder AddMessage(string message)
        {
            _parts.Add(message ?? string.Empty);
            return this;
        }

        public override string ToString()
        {
            var sb = new StringBuilder("[TicketModule]");
            if (!string.IsNullOrEmpty(_ticketSn))
            {
                sb.Append("[").Append(_ticketSn).Append("]");
            }
            foreach (var part in _parts)
            {
                sb.Append(' ').Append(part);
            }
            return sb.ToString();
        }
    }
}
