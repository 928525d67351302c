using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;

namespace PosTouch.SelfHelpMode
{
    /// <summary>
    /// The member-face (member search panel) switches the boards ask: answered by the domain's member-face
    /// service.
    /// </summary>
    public static class MemberFace
    {
        /// <summary>Whether the member search panel is shown beside the board.</summary>
        public static bool EnableShowMemberSearch()
        {
            var service = ObjectsContainer.GetObject<IMemberFaceServices>(false);
            return service != null && service.EnableShowMemberSearch();
        }
    }
}
