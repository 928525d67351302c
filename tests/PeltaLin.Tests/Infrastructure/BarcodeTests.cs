/*
 * Checks two barcode utilities against values worked out by hand.
 */
using PeltaLin.Infrastructure.Barcode;
using PeltaLin.Infrastructure.Utilities;
using Xunit;

namespace PeltaLin.Tests.Infrastructure
{
    public class BarcodeTests
    {
        [Fact]
        public void Ean13CheckDigitWeighsOddPositionsThree()
        {
            // Counting from the right, odd positions weigh 3. The weighted sum of 400638133393 is
            // 89, and 10 minus 9 gives check digit 1.
            Assert.Equal(1, EAN13.GetCheckCode("400638133393"));
        }

        [Fact]
        public void Base36TextConvertsToDecimal()
        {
            // 1 × 36 + 35 for Z gives 71.
            Assert.Equal(71m, BaseConverter.ToDecimal("1Z", keysEnum.RFID36Keys));
        }
    }
}
