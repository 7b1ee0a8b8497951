/*
 * Filters for listing devices by name and description expressions, status, and last-visible and
 * creation time ranges, with optional paging.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace iFileManager.Data
{
    public class GetDevicesRequest
    {
        public GetDevicesRequest()
        {
            // Any is already the zero value of Status, so this only makes the default explicit.
            Status = Status.Any; 
        }

        public string NameFilterExpression { get; set; }
        public string DescriptionFilterExpression { get; set; }

        public Status Status { get; set; }

        public DateTime? LastVisibleFrom { get; set; }
        public DateTime? LastVisibleTo { get; set; }
        public DateTime? CreatedFromTime { get; set; }
        public DateTime? CreatedToTime { get; set; }
        public int? PageSize { get; set; }
        public int? PageNo { get; set; }
    }
}
