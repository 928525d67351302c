/*
 * Extends the store profile with a message plus the title, content, signature and commitment time
 * fields that StoreCommitment also holds.
 */
using System;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    public class StoreInfoDto :StoreInfo
    {
        public string Message { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public string Signature { get; set; }
        public DateTime CommitmentTime { get; set; }
       

    }
}
