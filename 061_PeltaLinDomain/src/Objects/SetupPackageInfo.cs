/*
 * Declares SetupPackageInfo as a class with no members of its own.
 */
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    public class SetupPackageInfo
    {
    }
}
