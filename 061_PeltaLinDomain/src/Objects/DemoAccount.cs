/*
 * Plain record for a demo login: account and password, an industry enum with a second industry
 * string, and timestamps.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public class DemoAccount
    {
        public string Account { get; set; }
        public string Password { get; set; }
        public int Id { get; set; }
        public IndustryVersion Industry { get; set; }
        public string SecondIndustry { get; set; }
        public DateTime CreatedDatetime { get; set; }
        public DateTime UpdateDatetime { get; set; }
    }
}
