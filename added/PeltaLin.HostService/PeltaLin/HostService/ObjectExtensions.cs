namespace PeltaLin.HostService
{
    internal static class ObjectExtensions
    {
        /// <summary>
        /// True for a null reference.
        /// </summary>
        public static bool IsNull(this object value)
        {
            return value == null;
        }
    }
}
