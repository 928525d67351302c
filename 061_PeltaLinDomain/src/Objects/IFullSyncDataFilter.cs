/*
 * Receives the SyncContent it works on through InitContent.
 */
namespace PeltaLin.Domain.Objects
{
    public interface IFullSyncDataFilter
    {
        void InitContent(SyncContent sync);
    }
}
