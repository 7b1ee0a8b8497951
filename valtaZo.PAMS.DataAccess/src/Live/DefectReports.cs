/*
 * Downloads the live list of defect reports as XML and maps each defectreport element to a
 * DefectReport. Download builds the request from the token's connection details.
 * CreateDefectReport converts the attributes and child elements, and GetStatusFromElement parses
 * the status code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace valtaZo.PAMS.DataAccess.Live
{
    internal class DefectReports
    {
        private readonly SessionToken _token;
        protected readonly string _uriString;

        public DefectReports(SessionToken token)
        {
            _token = token;
            _uriString = String.Format("{0}://{1}:{2}{3}/live/defectreports", token.Protocol, token.HostName, token.Port, token.SitePrefix);
        }

        public IEnumerable<DefectReport> Download()
        {
            using (var wc = new WebClientEx(_token, "text/xml"))
            {
                // The response is parsed inside the using block, so the lazy Select runs over the
                // parsed tree and does not need the disposed client.
                return XElement.Parse(wc.DownloadString(_uriString)).Descendants("defectreport").Select(x => CreateDefectReport(x));
            }
        }

        private static DefectReport CreateDefectReport(XElement e)
        {
            var defectReport = new DefectReport();
            // The explicit casts on id, srcid and defectid throw if the attribute is absent.
            // Expiry and reporter fall back to UtcMinValue and 0, and the string and nullable
            // casts yield null.
            defectReport.Id = (long) e.Attribute("id");
            defectReport.DeviceId = (int) e.Attribute("srcid");
            defectReport.PredefinedDefectId = (int) e.Attribute("defectid");
            defectReport.UtcExpiry = e.Attribute("expirydate") != null ? (DateTime) e.Attribute("expirydate") : DataEntityBase.UtcMinValue;
            defectReport.ReportedById = e.Attribute("reportedby") != null ? (int) e.Attribute("reportedby") : 0;
            defectReport.AssignedTo = (string) e.Attribute("assignedto");
            defectReport.WorkOrder = (string) e.Attribute("workorder");
            defectReport.Status = GetStatusFromElement(e);
            defectReport.UtcLastModified = (DateTime?) e.Attribute("modified");
            defectReport.UtcRepairDueDate = (DateTime?) e.Attribute("repairdue");

            var statusHistoryElement = e.Element("statushistory");

            if (statusHistoryElement != null)
            {
                var queryResult = statusHistoryElement.Descendants("status").FirstOrDefault();

                // Note that this is actually a flawed implementation, as it should be the original timestamp (when the defect was
                // generated) that is returned, not the very last update timestamp. However, Live does not record this originally
                // timestamp, and thus we can only produce an approximation of its value by using the statush istory element
                defectReport.UtcStart = (DateTime?) queryResult?.Attribute("updated");
            }

            defectReport.ReporterNotes = e.Element("notes")?.Value;

            // Action ids are taken from action elements at any depth under the report.
            defectReport.ActionTagIds = e.Descendants("action").Select(a => (int) a.Attribute("id")).ToArray();
            return defectReport;
        }

        private static DefectReportStatus GetStatusFromElement(XElement e)
        {
            DefectReportStatus status;
            // Enum.TryParse accepts member names and numeric text, case-sensitively. Anything that
            // fails to parse, or an absent attribute, maps to Unknown.
            if (e.Attribute("statuscode") != null && Enum.TryParse((string) e.Attribute("statuscode"), out status))
            {
                return status;
            }

            return DefectReportStatus.Unknown;
        }
    }
}
