/*
 * Checks that IconFontCollection.GetChar accepts a hex or decimal character reference, a single
 * character or an icon class name, and gives '\0' for unknown or empty input.
 */
using PeltaLin.UIKit;
using Xunit;

namespace PeltaLin.Tests.UIKit
{
    public class IconFontCollectionTests
    {
        [Fact]
        public void GetChar_ResolvesReferencesSingleCharsAndClassNames()
        {
            var icons = new IconFontCollection();

            Assert.Equal((char)0xE73D, icons.GetChar("&#xE73D;"));
            // 0xE73D equals 59197, so both references and the class name below resolve to the same
            // character.
            Assert.Equal((char)59197, icons.GetChar("&#59197;"));
            Assert.Equal('A', icons.GetChar("A"));
            Assert.Equal((char)59197, icons.GetChar("abnormal_order_f24"));
            Assert.Equal('\0', icons.GetChar("no_such_icon"));
            Assert.Equal('\0', icons.GetChar(""));
        }
    }
}
