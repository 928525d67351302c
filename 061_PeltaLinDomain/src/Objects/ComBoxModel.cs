/*
 * A simple string key paired with a string value.
 */
namespace PeltaLin.Domain.Objects
{
    public class ComBoxModel
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
