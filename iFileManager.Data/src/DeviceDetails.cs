/*
 * Read view of a device with a display label on each property. It repeats the fields of Device and
 * adds last-visible time, IP address, assigned files and the current project.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace iFileManager.Data
{
    public class DeviceDetails
    {
        /// <summary>
        /// The type starts as Unknown, the enum's zero value.
        /// </summary>
        public DeviceDetails()
        {
            DeviceType = DeviceType.Unknown;
        }

        [DisplayName("Device id")]
        public int? Id { get; set; }

        [DisplayName("Device name")]
        public string Name { get; set; }

        [DisplayName("Enabled")]
        public bool? IsEnabled { get; set; }

        [DisplayName("Description")]
        public string Description { get; set; }

        [DisplayName("Last visible time")]
        public DateTime? LastVisible { get; set; }
        
        [DisplayName("Device IP address")]
        public string IpAddress { get; set; }
        
        [DisplayName("Device type")]
        public DeviceType DeviceType { get; set; }

        [DisplayName("Created date")]
        public DateTime? CreatedDate { get; set; }

        [DisplayName("Created by")]
        public string CreatedBy { get; set; }

        [DisplayName("Changed date")]
        public DateTime? ChangedDate { get; set; }

        [DisplayName("Changed by")]
        public string ChangedBy { get; set; }

        /// <summary>
        /// Each assigned file is given only as an id and name. The constructor does not create this
        /// list, so it stays null until it is set.
        /// </summary>
        [DisplayName("Assigned files")]
        public List<IdNamePair> AssignedFiles { get; set; }

        /// <summary>
        /// These four fields describe a single current project. All are nullable or reference
        /// types, so a device with no current project can leave them all empty.
        /// </summary>
        [DisplayName("Current project name")]
        public string CurrentProjectName { get; set; }

        [DisplayName("Current surface name")]
        public string CurrentProjectSurfaceName { get; set; }

        [DisplayName("Current project start date")]
        public DateTime? CurrentProjectStartDate { get; set; }

        [DisplayName("Current project confirmed date")]
        public DateTime? CurrentProjectConfirmedDate { get; set; }
    }
}
