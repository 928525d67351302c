/*
 * Work modes for the UBOX device: record, diag or config, numbered from zero.
 */
namespace PeltaLin.MemberCard.Phonic
{
    public enum ENUM_UBOX_WORK_MODE
    {
        UBOX_MODE_RECORD = 0,
        UBOX_MODE_DIAG = 1,
        UBOX_MODE_CONFIG = 2
    }
}
