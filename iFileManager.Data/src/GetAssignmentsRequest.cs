/*
 * Filters for listing assignments: optional file and device ids, a status for each side that
 * defaults to Any, an optional creation time range and paging.
 */
using System;

namespace iFileManager.Data
{
    public class GetAssignmentsRequest
    {
        public int? ForFileId { get; set; }
        public int? ForDeviceId { get; set; }
        public Status  FileStatus { get; set; }
        public Status  DeviceStatus { get; set; }
        public DateTime? CreatedFromTime { get; set; }
        public DateTime? CreatedToTime { get; set; }
        public int? PageSize { get; set; }
        public int? PageNo { get; set; }
    }
}
