/*
 * Upload handling flags. Each value is a separate bit, so values can be ORed together.
 */
namespace PeltaLin.Domain.Objects.DataReport
{
  public enum UploadDataFlag
  {
    Normal = 1,
    OnlyStore = 2,
    Discard = 4,
    NoCompress = 256, // 0x00000100
  }
}
