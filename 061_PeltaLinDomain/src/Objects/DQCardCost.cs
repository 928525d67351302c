/*
 * Pairs a card number with its balance and an amount used.
 */
namespace PeltaLin.Domain.Objects
{
    public class DQCardCost
    {
        public string CardNO { get; set; }
        public decimal Balance { get; set; }
        public decimal UseAmount { get; set; }
    }
}
