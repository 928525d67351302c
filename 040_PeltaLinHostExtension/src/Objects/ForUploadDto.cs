/*
 * Bundles a uid, a trace id and a numeric upload type with a SQL result.
 */
namespace PeltaLin.HostExtension.Objects
{
        
    public class ForUploadDto
    {
        public long uid { get; set; }
        public string traceId { get; set; }
        public int uploadType { get; set; }
        public ExecuteSqlResponseDto sqlRes { get; set; }
    }
}
