/*
 * Enum that names one custom user id as its member's value.
 */
namespace PeltaLin.Domain
{
    public enum CustomUserID
    {
        Fenmerix_daltefen = 3962321,
    }
}
