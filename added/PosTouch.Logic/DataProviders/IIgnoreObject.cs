namespace DataProviders
{
    /// <summary>
    /// Marks a value put into a basket item's property bag that the discount calculation carries
    /// through to the output lines without reading it (033 IngoreProperty).
    /// </summary>
    public interface IIgnoreObject
    {
    }
}
