/*
 * Names a device, project and surface, each identified by name rather than by id.
 */
namespace iFileManager.Data
{
    public class SelectProjectOnDeviceRequest
    {
        public string DeviceName { get; set; }
        public string ProjectName { get; set; }
        public string SurfaceName { get; set; }
    }
}
