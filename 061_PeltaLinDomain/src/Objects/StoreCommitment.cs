/*
 * Holds one store commitment record: a title, content and signature, the time the commitment was
 * made, a second timestamp and an integer status.
 */
using System;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    public class StoreCommitment
    {
        public long Id { get; set; }
        public long UserId { get; set; }
        public long Uid { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public string Signature { get; set; }
        public DateTime CommitmentTime { get; set; }
        public DateTime Datetime { get; set; }
        public int Status { get; set; }

    }
}
