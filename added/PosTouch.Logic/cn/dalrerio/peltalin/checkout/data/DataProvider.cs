namespace cn.dalrerio.peltalin.checkout.data
{
    /// <summary>
    /// What the discount calculation asks of the till: the value of a user configuration item by
    /// its number (the number is a UserConfigKeys value).
    /// </summary>
    public abstract class DataProvider
    {
        public abstract string getUserConfigValue(int? userId, int configNumber);
    }
}
