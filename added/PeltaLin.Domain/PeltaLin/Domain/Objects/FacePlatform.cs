namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The face recognition platform of the store's face settings (FaceConfigModel.FacePlatform): 1 the cloud
    /// face service, 2 the local recognizer (MemberFaceServices builds its identifier by these numbers).
    /// </summary>
    public enum FacePlatform
    {
        TencentCloud = 1,
        Posapal = 2,
    }
}
