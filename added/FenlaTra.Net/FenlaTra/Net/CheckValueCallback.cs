namespace FenlaTra.Net
{
    /// <summary>
    /// Filter used by queries: true keeps the value.
    /// </summary>
    public delegate bool CheckValueCallback<T>(T value, object state);
}
