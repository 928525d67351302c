/*
 * Holds four identity strings; each stays null until it is set.
 */
namespace PeltaLin.Infrastructure.Identity
{
    public class IdentityContext
    {
        public string Account { get; set; }
        public string UserId { get; set; }
        public string TenantId { get; set; }
        public string TenantAccount { get; set; }
    }
}
