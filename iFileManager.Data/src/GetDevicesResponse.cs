/*
 * Device details found, in a list created empty and not reassignable, plus a total count set
 * independently.
 */
using System.Collections.Generic;

namespace iFileManager.Data
{
    public class GetDevicesResponse 
    {
        public GetDevicesResponse()
        {
            Devices = new List<DeviceDetails>();
        }

        public List<DeviceDetails> Devices { get; }
        
        public int TotalRecordsNumber { get; set; }
    }
}
