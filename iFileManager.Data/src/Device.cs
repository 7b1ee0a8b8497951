/*
 * Editable device record with length-limited text fields. The id, enabled flag and audit dates are
 * nullable, so any of them can be left unset.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace iFileManager.Data
{
    public class Device
    {
        /// <summary>
        /// Sets the type explicitly; Unknown is also the enum's zero value, so the result matches
        /// the default.
        /// </summary>
        public Device()
        {
            DeviceType = DeviceType.Unknown;
        }
        public int? Id { get; set; }

        [StringLength(256)]
        public string Name { get; set; }

        public bool? IsEnabled { get; set; }

        [StringLength(256)]
        public string Description { get; set; }

        public DeviceType DeviceType { get; set; }

        public DateTime? CreatedDate { get; set; }

        [StringLength(50)]
        public string CreatedBy { get; set; }

        public DateTime? ChangedDate { get; set; }

        [StringLength(50)]
        public string ChangedBy { get; set; }
    }
}
