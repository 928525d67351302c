/*
 * Declares face identification from a base64 image with a confidence value, returning the matches
 * through an out list.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    public interface IFaceIdentify
    {
        bool IdentifyFace(string imageBase64, decimal confidence, out IList<IdentifyItem> identifyItemList);
    }
}
