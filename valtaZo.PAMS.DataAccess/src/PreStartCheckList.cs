/*
 * Serializes a pre-start check list: five message and policy attributes, then one child item per
 * check id, numbered in array order.
 */
using valtaZo.PAMS.DataAccess.Sync;
using System.Xml.Linq;

namespace valtaZo.PAMS.DataAccess
{
    public sealed class PreStartCheckList : ListEntityBase
    {
        public string PassMessage { get; set; } = string.Empty;
        public string LowSeverityFailureMessage { get; set; } = string.Empty;
        public string HighSeverityFailureMessage { get; set; } = string.Empty;
        public string UrgentSeverityFailureMessage { get; set; } = string.Empty;
        public int DefectPolicy { get; set; }
        /// <summary>
        /// Empty by default, so the loop writes no items. Assigning null would make the loop throw
        /// on Length.
        /// </summary>
        public long[] PreStartChecks { get; set; } = new long[0];

        public override void ToSyncXElement(SyncXElement xelm)
        {
            base.ToSyncXElement(xelm);

            xelm.Name = "prestartchecklist";
            // All five attributes are written on every call, with no commit flags.
            xelm.Add(
                new XAttribute("passmsg", PassMessage),
                new XAttribute("faillowmsg", LowSeverityFailureMessage),
                new XAttribute("failhighmsg", HighSeverityFailureMessage),
                new XAttribute("failurgentmsg", UrgentSeverityFailureMessage),
                new XAttribute("defectpolicy", DefectPolicy));

            // The ordinal is the one-based array position. For example, {7, 3} gives checkid 7
            // with ordinal 1, then checkid 3 with ordinal 2.
            for(int i = 0; i < PreStartChecks.Length; i++)
            {
                xelm.Add(new XElement("prestartchecklistitem", new XAttribute("checkid", PreStartChecks[i]),
                    new XAttribute("ordinal", i + 1)));
            }
        }
    }
}
