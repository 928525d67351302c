namespace PeltaLin.Domain.Objects.LocalWebsite
{
    /// <summary>
    /// A web-pack menu as the sync delivers it (SyncWebPackMenuFilter reads the synced rows into it):
    /// the menu with the server's name of its id.
    /// </summary>
    public class SyncWebPackMenu : WebPackMenu
    {
        public long uId
        {
            get { return Uid; }
            set { Uid = value; }
        }
    }
}
