/*
 * Filters for listing files by file, project and content-type expressions, status and creation
 * time range, with optional page size and number.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace iFileManager.Data
{
    public class GetFileInfosRequest
    {
        public GetFileInfosRequest()
        {
            // Any is the zero value of Status, so this matches the default.
            Status = Status.Any;
        }

        public string FileFilterExpression { get; set; }
        public string ProjectFilterExpression { get; set; }
        public string ContentTypeFilterExpression { get; set; }

        public Status Status { get; set; }

        public DateTime? CreatedFromTime { get; set; }
        public DateTime? CreatedToTime { get; set; }
        public int? PageSize { get; set; }
        public int? PageNo { get; set; }
    }
}
