using System;

namespace PeltaLin.Infrastructure.Security
{
    /// <summary>
    /// One security guard incident, as written to and read back from the incident log.
    /// </summary>
    public class SecurityIncident
    {
        public string EventId { get; set; }

        public string Source { get; set; }

        public string Code { get; set; }

        public DateTime Time { get; set; }

        public string ModulePath { get; set; }

        public string Reason { get; set; }

        public string Hint { get; set; }

        public int Win32Error { get; set; }

        public string Extra { get; set; }
    }
}
