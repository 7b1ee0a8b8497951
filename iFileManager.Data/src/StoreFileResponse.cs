/*
 * Result of storing a file: the file id, an outcome status and a message.
 */
using System.ComponentModel.DataAnnotations;

namespace iFileManager.Data
{
    public class StoreFileResponse
    {
        public StoreFileResponse()
        {
        }

        public int FileId { get; set; }
        public ActionStatus Status { get; set; }
        public string Message { get; set; }
    }
}
