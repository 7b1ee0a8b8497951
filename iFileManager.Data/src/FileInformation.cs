/*
 * Read view of a stored file, with each property labelled for display. It holds identity, project,
 * content type, size, dates, audit fields, the file's properties and the devices it is assigned
 * to.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace iFileManager.Data
{
    public class FileInformation
    {
        [DisplayName("File id")]
        public int Id { get; set; }

        /// <summary>
        /// The 256-character limit applies only to the name; the other text fields here have none.
        /// </summary>
        [DisplayName("File Name")]
        [StringLength(256)]
        public string Name { get; set; }

        [DisplayName("Project Name")]
        public string ProjectName { get; set; }

        [DisplayName("Content type")]
        public string ContentType { get; set; }

        [DisplayName("Description")]
        public string Description { get; set; }

        [DisplayName("File Size")]
        public long Size { get; set; }

        [DisplayName("File modified date")]
        public DateTime? FileModifiedDate { get; set; }

        [DisplayName("Changed date")]
        public DateTime? ChangedDate { get; set; }

        [DisplayName("Changed by")]
        public string ChangedBy { get; set; }

        [DisplayName("Created date")]
        public DateTime? CreatedDate { get; set; }

        [DisplayName("Created by")]
        public string CreatedBy { get; set; }

        /// <summary>
        /// Neither list is created here, so both stay null until filled; each assigned device
        /// appears as just an id and name.
        /// </summary>
        [DisplayName("File Properties")]
        public List<Property> Properties { get; set; }

        [DisplayName("Assigned devices")]
        public List<IdNamePair> AssignedDevices { get; set; }

        [DisplayName("Enabled")]
        public bool? IsEnabled { get; set; }
    }
}
