/*
 * A mutable string key/value pair, made empty or with both set.
 */
namespace iFileManager.Data
{
    public class Property
    {
        public Property()
        {
        }

        public Property(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; set; }
        public string Value { get; set; }
    }
}
