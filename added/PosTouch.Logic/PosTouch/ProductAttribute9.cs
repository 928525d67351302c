namespace PosTouch
{
    /// <summary>
    /// The product kinds a product's attribute9 holds (held in no part; the code compares "1", "3" and "5"
    /// as text). Only the member callers name: KA's value is chosen (the next free one).
    /// </summary>
    public enum ProductAttribute9
    {
        KA = 6,
    }
}
