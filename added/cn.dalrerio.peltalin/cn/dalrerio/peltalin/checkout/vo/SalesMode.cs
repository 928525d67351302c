namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// Retail (the default, 0) or wholesale selling.
    /// </summary>
    public enum SalesMode
    {
        Retail,
        Wholesale
    }
}
