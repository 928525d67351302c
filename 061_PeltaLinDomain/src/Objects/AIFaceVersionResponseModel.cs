/*
 * Extends AIFaceResponseModel with two string fields, ModelVersion and LibVersion, carrying
 * version text.
 */
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Attributes;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects {
    public class AIFaceVersionResponseModel : AIFaceResponseModel {
        public string ModelVersion { get; set; }

        public string LibVersion { get; set; }
    }
}
