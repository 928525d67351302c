/*
 * Matches a Base64 image against faces at a given confidence and lists the identified items.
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
