/*
 * Outcome of a link batch as a status and message; the status starts at Unknown, its zero value.
 */
using System.ComponentModel.DataAnnotations;

namespace iFileManager.Data
{
    public class ManageFileDeviceLinkResponse
    {
        public ManageFileDeviceLinkResponse()
        {
        }

        public ActionStatus Status { get; set; }

        public string Message { get; set; }
    }
}
