/*
 * Changes to the file identified by FileId. Every other field is nullable or a reference type. The
 * properties list is settable and not created here, so it is null until assigned.
 */
using System;
using System.Collections.Generic;

namespace iFileManager.Data
{
    public class UpdateFileDetailsRequest
    {
        public int FileId { get; set; }

        public string Name { get; set; }
        public bool? IsEnabled { get; set; }
        public string ProjectName { get; set; }
        public string ContentType { get; set; }
        public string Description { get; set; }
        public DateTime? FileModifiedDate { get; set; }
        public DateTime? ChangedDate { get; set; }
        public string ChangedBy { get; set; }
        public List<Property> Properties { get; set; }
    }
}
