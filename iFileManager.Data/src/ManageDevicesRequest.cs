/*
 * Batch of devices to manage, in a list created empty that callers fill.
 */
using System.Collections.Generic;

namespace iFileManager.Data
{
    public class ManageDevicesRequest
    {
        public ManageDevicesRequest()
        {
            Devices = new List<Device>();
        }

        public List<Device> Devices { get; }
    }
}
