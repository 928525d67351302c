// Stand-in for the cloud face service (face detection and face search of a cloud face API, reached
// with the store's SecretId/SecretKey): no cloud service can be reached from here, so no face is
// ever found and no customer is ever identified. MemberFaceServices builds these two for a store
// whose face platform is the cloud one (FacePlatform 1 or unset).
using System.Collections.Generic;
using System.Drawing;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>Cloud face detection: finds no face.</summary>
    public class DefaultFaceDetect : IFaceDetect
    {
        public DefaultFaceDetect(FaceConfigModel faceConfig)
        {
        }

        public bool DetectFace(Image source, out Image newImage)
        {
            newImage = null;
            return false;
        }
    }

    /// <summary>Cloud face search among the store's (and its sharing stores') customers: finds no one.</summary>
    public class TencentCloudFaceIdentifyV3 : IFaceIdentify
    {
        public TencentCloudFaceIdentifyV3(FaceConfigModel faceConfig, IEnumerable<string> customerShareUserIds)
        {
        }

        public bool IdentifyFace(string imageBase64, decimal confidence, out IList<IdentifyItem> identifyItemList)
        {
            identifyItemList = new List<IdentifyItem>();
            return false;
        }
    }
}
