/*
 * Files found, held in a list that starts empty and that callers add to rather than replace,
 * alongside a separately set total count.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace iFileManager.Data
{
    public class GetFileInfosResponse
    {
        public GetFileInfosResponse()
        {
            RequestedFiles = new List<FileInformation>();
        }

        public List<FileInformation> RequestedFiles { get; }

        public int TotalRecordsNumber { get; set; }
    }
}
