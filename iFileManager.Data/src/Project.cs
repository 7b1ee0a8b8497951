/*
 * A project on a device, with the device's id and name, the surface name and the creation date.
 */
using System;

namespace iFileManager.Data
{
    public class Project
    {
        public int Id { get; set; }
        public int DeviceId { get; set; }
        public string DeviceName { get; set; }
        public string Name { get; set; }
        public string SurfaceName { get; set; }
        public DateTime CreatedDate { get; set; }
    }

}
