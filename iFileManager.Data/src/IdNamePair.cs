/*
 * Minimal id and name reference, used for assigned files and devices.
 */
namespace iFileManager.Data
{
    public class IdNamePair
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
