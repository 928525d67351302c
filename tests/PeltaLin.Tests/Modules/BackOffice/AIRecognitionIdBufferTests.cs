/*
 * Packs three ids, one in Chinese text and one empty, into equal-width UTF-8 slots with
 * Utils.EncodeStrs, which reports the slot width through m, then reads all three back unchanged.
 */
using System.Collections.Generic;
using PeltaLin.AIModule.AIRetailUtils;
using Xunit;

namespace PeltaLin.Tests.Modules.BackOffice
{
    public class AIRecognitionIdBufferTests
    {
        [Fact]
        public void IdsPackedIntoEqualSlots_ReadBackWhole_EvenWithChineseText()
        {
            var ids = new List<string> { "p1", "苹果-红富士", "" };
            int m = 0;
            var buffer = Utils.EncodeStrs(ids, ref m, "utf8");

            Assert.Equal(18, m);
            Assert.Equal(ids, Utils.ParseStrs(buffer, ids.Count, m, "utf8"));
        }
    }
}
