/*
 * Declares an enum whose only member, Password, has the value zero.
 */
namespace PosTouch.ViewModels
{
    public enum EditDomainValidEnum
    {
        Password = 0
    }

}
