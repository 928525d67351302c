// Stand-in for PeltaLin.Camera.ShareMemoryBuffer, part of the PeltaLin.Camera capture library (frames
// shared between the capture host and the viewers), a camera device host that is not rebuilt here.
// Only the called member.
using System;

namespace PeltaLin.Camera
{
    public static class ShareMemoryBuffer
    {
        public static DateTime ParseDate(long ticks)
        {
            return new DateTime(ticks);
        }
    }
}
