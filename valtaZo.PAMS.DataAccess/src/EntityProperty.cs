/*
 * Pairs a numeric property id with that property's value, held as a string.
 */
namespace valtaZo.PAMS.DataAccess
{
    public sealed class EntityProperty
    {
        public long PropertyId { get; set; }
        public string Value { get; set; }
    }
}
