/*
 * Typed request and response bodies for a cloud face service: request types derive from the empty
 * TencentAIV3Base, and response types from TencentAIV3ResponseBase, which carries RequestId and an
 * optional Error. Each response is read through TencentAIV3Response<T>, whose payload sits under
 * Response. Two calls are modeled: listing face groups with Offset and Limit, and searching faces
 * within given groups.
 */
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public class TencentAIV3Base
    {
    }

    /// <summary>
    /// Envelope whose single Response property holds the typed payload, for example a
    /// TencentAIV3SearchFacesResponse.
    /// </summary>
    public class TencentAIV3Response<T>
    {
        public T Response { get; set; }
    }

    public class TencentAIV3ResponseBase
    {
        public string RequestId { get; set; }
        public TencentAIV3ResponseError Error { get; set; }
    }

    public class TencentAIV3ResponseError
    {
        public string Code { get; set; }
        public string Message { get; set; }
    }

    public class TencentAIV3GroupList : TencentAIV3Base
    {
        public int Offset { get; set; }
        public int Limit { get; set; }
    }

    public class TencentAIV3GroupListResponse : TencentAIV3ResponseBase
    {
        /// <summary>
        /// Nullable, so a reply without a group count leaves it null rather than 0.
        /// </summary>
        public int? GroupNum { get; set; }
        public List<GroupInfo> GroupInfos { get; set; }
    }

    public class GroupInfo
    {
        public string GroupName { get; set; }
        public string GroupId { get; set; }
        public List<string> GroupExDescriptions { get; set; }
        public string Tag { get; set; }
        public string FaceModelVersion { get; set; }
        public string CreationTimestamp { get; set; }
    }

    public class TencentAIV3SearchFaces : TencentAIV3Base
    {
        public List<string> GroupIds { get; set; }
        public string Image { get; set; }
        public int MaxFaceNum { get; set; }
        public int MinFaceSize { get; set; }
        public int MaxPersonNum { get; set; }
    }

    public class TencentAIV3SearchFacesResponse : TencentAIV3ResponseBase
    {
        public List<SearchFaces> Results { get; set; }
        public int FaceNum { get; set; }
    }

    public class SearchFaces
    {
        /// <summary>
        /// One entry per detected face: its rectangle and the candidate persons with their scores.
        /// </summary>
        public List<Candidate> Candidates { get; set; }
        public FaceRect FaceRect { get; set; }
    }

    public class Candidate
    {
        public string PersonId { get; set; }
        public string FaceId { get; set; }
        public float Score { get; set; }
    }

    public class FaceRect
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
