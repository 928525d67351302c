/*
 * Two simple pairs: a string key/value with lowercase property names, and a generic typed
 * Key/Value.
 */
namespace PeltaLin.Domain.Objects
{
    public class KeyValueItem
    {
        public string key { get; set; }
        public string value { get; set; }
    }

    public class KeyValueItem<TKey,TValue>
    {
        public TKey Key { get; set; }
        public TValue Value { get; set; }
    }
}
