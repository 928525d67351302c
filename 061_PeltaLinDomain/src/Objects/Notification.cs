/*
 * Plain container for an identifier, a title and content of any type.
 */
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    public class Notification
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public object Content { get; set; }
    }
}
