/*
 * Carries one user's store profile: contact name and phone, a number, photo and licence image
 * URLs, business scope, an evaluation link with an integer star count, and creation and update
 * times.
 */
using System;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    public class StoreInfo
    {
        public long Id { get; set; }
        public long UserId { get; set; }
        public string ContacterName { get; set; }
        public string ContacterTel { get; set; }
        public string Number { get; set; }
        public string StoreOwnerPhotoUrl { get; set; }
        public string BusinessScope { get; set; }
        public string BusinessLicenseImageUrl { get; set; }
        public string EvaluateUrl { get; set; }
        public int EvaluateStars { get; set; }
        public DateTime CreateDateTime { get; set; }
        public DateTime UpdateDateTime { get; set; }

    }
}
