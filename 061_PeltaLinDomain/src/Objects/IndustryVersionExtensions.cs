
/*
 * Extension helpers that turn an IndustryVersion value into its number as text, its enum name as
 * text, or its plain int.
 */
namespace PeltaLin.Domain.Objects
{
    public static class IndustryVersionExtensions
    {
        public static string ToIntString(this IndustryVersion version)
        {
            return version.ToString("D");
        }

        public static string ToEnumName(this IndustryVersion version)
        {
            return version.ToString("F");
        }

        public static int ToInt(this IndustryVersion version)
        {
            return (int)version;
        }
    }
}
