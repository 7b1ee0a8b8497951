/*
 * Result of a device batch: the devices returned, an outcome status and a message describing it.
 */
using System.Collections.Generic;

namespace iFileManager.Data
{
    public class ManageDevicesResponse
    {
        public ManageDevicesResponse()
        {
            Devices = new List<Device>();
        }

        public List<Device> Devices { get; }
        public ActionStatus Status { get; set; }
        public string Message { get; set; }
    }
}
