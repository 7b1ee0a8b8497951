/*
 * Projects found, in a list created empty and fixed in place, with a total count set separately
 * from it.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace iFileManager.Data
{
    public class GetDeviceProjectsResponse
    {
        public GetDeviceProjectsResponse()
        {
            Projects = new List<Project>();
        }

        public List<Project> Projects { get; }
        public int TotalRecordsNumber { get; set; }
    }
}
