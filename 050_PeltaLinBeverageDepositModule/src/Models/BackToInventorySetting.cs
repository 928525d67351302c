/*
 * Serializable settings holder with two integer values, enable and defaultType.
 */
namespace PeltaLin.BeverageDepositModule.Models
{
    [System.Serializable]
    public class BackToInventorySetting
    {
        public int enable { get; set; }
        public int defaultType { get; set; }
    }

}
