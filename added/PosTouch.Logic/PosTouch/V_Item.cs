namespace PosTouch
{
    /// <summary>
    /// A named figure of a cashier's summary (a custom pay method and its total, a hang-order log entry):
    /// the key/value item the till's statistics read into, shaped as the host service's V_Item.
    /// </summary>
    public class V_Item
    {
        public string Key { get; set; }

        public string Value { get; set; }

        public V_Item()
        {
        }

        public V_Item(string key, string value)
        {
            Key = key;
            Value = value;
        }
    }
}
