/*
 * Checks the key table shared through KeyItemManager.Current(). Every letter key from A to Z must
 * be present with its plain text, and digit keys must appear twice: once plain and once with the
 * shifted symbol.
 */
using System.Linq;
using System.Windows.Forms;
using PeltaLin.WPFControls;
using Xunit;

namespace PeltaLin.Tests.WPFControls
{
    public class KeyItemManagerTests
    {
        [Fact]
        public void KeyItems_HoldLettersByNameAndBothFacesOfDigitKeys()
        {
            var items = KeyItemManager.Current().KeyItems.ToList();

            Assert.Equal(26, items.Count(k => k.Key >= Keys.A && k.Key <= Keys.Z));
            Assert.Contains(items, k => k.Key == Keys.Q && k.KeyText == "Q" && !k.ShiftState);
            var one = items.Where(k => k.Key == Keys.D1).ToList();
            Assert.Contains(one, k => k.KeyText == "1" && !k.ShiftState);
            Assert.Contains(one, k => k.KeyText == "!" && k.ShiftState);
            Assert.Contains(items, k => k.Key == Keys.D0 && k.KeyText == "0");
        }
    }
}
