/*
 * Flat record that pairs one file with one device. It carries each side's name and enabled flag,
 * plus the download progress and the assignment's audit fields.
 */
using System;

namespace iFileManager.Data
{
    public class Assignment
    {
        public int FileId { get; set; }
        public string FileName { get; set; }
        public bool FileIsEnabled { get; set; }
        public int DeviceId { get; set; }
        public string DeviceName { get; set; }
        public bool DeviceIsEnabled { get; set; }
        
        /// <summary>
        /// Nullable, so an assignment with no recorded progress has no percentage, start time or
        /// completion time.
        /// </summary>
        public int? FilePercentageDownloaded { get; set; }
        public DateTime? InProgressFrom { get; set; }
        public DateTime? CompletedOn { get; set; }

        public string AssignmentCreatedBy { get; set; }
        public DateTime AssignmentChangedDate { get; set; }
        public DateTime AssignmentCreatedDate { get; set; }
    }
}
