/*
 * Carries the id of a file to delete and who deleted it.
 */
namespace iFileManager.Data
{
    public class DeleteFileRequest
    {
        public int Id { get; set; }
        public string DeletedBy { get; set; }
    }
}
