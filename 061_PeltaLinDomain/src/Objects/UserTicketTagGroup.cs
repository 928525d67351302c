/*
 * Plain data record for a user's named ticket tag group, with integer fields for type, required
 * flag and ordering.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public class UserTicketTagGroup
    {

        public Int32 userId { get; set; }
        public Int64 uid { get; set; }
        public String name { get; set; }
        public Int32 groupType { get; set; }
        public Int32 isRequired { get; set; }
        public Int32 orderIndex { get; set; }
    }
}
