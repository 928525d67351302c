/*
 * Marshals a face location with an inline 2048-byte feature array and an int feature_length.
 */
using System.Runtime.InteropServices;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    public struct FeatureWithLocation
    {
        public FaceLocation location;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2048)]
        public byte[] feature;
        public int feature_length;
    }
}
