/*
 * Batch of file-to-device links, held in a list created empty that callers add to.
 */
using System.Collections.Generic;

namespace iFileManager.Data
{
    public class ManageFileDeviceLinkRequest
    {
        public ManageFileDeviceLinkRequest()
        {
            Links = new List<FileDeviceLink>();
        }

        public List<FileDeviceLink> Links { get; }
    }
}
