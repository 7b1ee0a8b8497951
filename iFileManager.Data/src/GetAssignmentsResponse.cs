/*
 * One page of assignments, held in a list that starts empty and cannot be replaced, plus a
 * separately set total count.
 */
using System.Collections.Generic;

namespace iFileManager.Data
{
    public class GetAssignmentsResponse
    {
        public GetAssignmentsResponse()
        {
            Assignments = new List<Assignment>();
        }

        public List<Assignment> Assignments { get; }
        public int TotalRecordsNumber { get; set; }
    }
}
