/*
 * One file-to-device link as sent in a link-management request, with audit fields and a deletion
 * flag.
 */
using System;

namespace iFileManager.Data
{
    public class FileDeviceLink
    {
        public FileDeviceLink()
        {
            DeleteLink = false;
        }

        /// <summary>
        /// Chains to the parameterless constructor so DeleteLink is still set to false.
        /// </summary>
        public FileDeviceLink(int fileId, int deviceId) : this()
        {
            FileId = fileId;
            DeviceId = deviceId;
        }

        public int FileId { get; set; }
        public int DeviceId { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ChangedDate { get; set; }
        public string CreatedBy { get; set; }
        public bool DeleteLink { get; set; }
    }
}
