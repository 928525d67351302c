/*
 * Holds a single string constant naming an app type.
 */
namespace PeltaLin.Domain.Objects
{
    public class IMAppTypeConstants
    {
        public const string MyStoreApp = "myshop";
    }
}
