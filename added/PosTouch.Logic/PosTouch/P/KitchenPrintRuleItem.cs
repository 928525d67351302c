namespace PosTouch.P
{
    /// <summary>
    /// One print rule of a kitchen printer (an entry of its OrderPrintTypeRule): for which order type it
    /// prints, how it lays the dishes out (PrintType: RuleDishes / WaiMaiPreCheckoutPrintType) and how many
    /// copies.
    /// </summary>
    public class KitchenPrintRuleItem
    {
        public int OrderType { get; set; }

        public int PrintType { get; set; }

        public int PrintQuantity { get; set; } = 1;
    }
}
