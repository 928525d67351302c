/*
 * Holds a user id, type number and free-form JSON string.
 */
namespace PeltaLin.Domain.Objects
{
    public class ApiConfig
    {
        public int UserId { get; set; }

        public int TypeNumber { get; set; }

        public string CustomJson { get; set; }
    }
}
