/*
 * Holds three string constants, each a relative path to an update package file inside an upgrade
 * folder.
 */
namespace PeltaLin.Domain.Objects.Other
{
    public class ConstKeyValue
    {
        public const string AutoUpdatePackageFileName = "upgrade\\setup.ex";

        public const string ManualUpdatePackageFileName = "upgrade\\setup.e";

        public const string UpdatePackageFileName = @"upgrade\setup.exe";
    }
}
