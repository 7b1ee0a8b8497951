/*
 * Metadata for storing a new file: name, project, content type, description, size, properties,
 * dates and creator.
 */
using System;
using System.Collections.Generic;

namespace iFileManager.Data
{
    public class StoreFileRequest
    {
        public StoreFileRequest()
        {
            // The properties list is created empty and is getter-only, so callers add entries
            // instead of assigning a new list.
            Properties = new List<Property>(); 
        }

        public string Name { get; set; }
        public string ProjectName { get; set; }
        public string ContentType { get; set; }
        public string Description { get; set; }
        public long Size { get; set; }
        public List<Property> Properties { get; }
        public DateTime? FileModifiedDate { get; set; }
        public DateTime? CreatedDate { get; set; }
        public string CreatedBy { get; set; }
    }
}
