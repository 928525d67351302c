namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The self-service (face) mode's settings as the cloud face clients read them: the store's
    /// face configuration with the cloud credentials.
    /// </summary>
    public class SelfHelpModeContext
    {
        public FaceConfigModel FaceConfig { get; set; }
    }
}
