/*
 * Filters for listing projects on devices: name and surface name expressions, an optional device
 * id, a creation time range, and optional page size and number.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace iFileManager.Data
{
    public class GetDeviceProjectsRequest
    {
        public string NameFilterExpression { get; set; }
        public string SurfaceNameFilterExpression { get; set; }
        public int? DeviceId { get; set; }
        public DateTime? CreatedFromTime { get; set; }
        public DateTime? CreatedToTime { get; set; }
        public int? PageSize { get; set; }
        public int? PageNo { get; set; }
    }
}
