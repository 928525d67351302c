namespace PeltaLin.Domain.Objects
{
    public partial class PrepaidCardRule
    {
        /// <summary>
        /// 1 when the card's amount may be edited at sale (the prepaid-card rule column
        /// editCardAmount, which PosTouch's PrepaidCardService reads and the card sale screen shows).
        /// </summary>
        public int editCardAmount { get; set; }
    }
}
