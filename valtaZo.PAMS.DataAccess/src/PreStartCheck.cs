/*
 * Serializes a pre-start check to a prestartcheck element. It rejects any base code and writes the
 * description into the code attribute instead. Each setter raises a commit flag, and only flagged
 * fields are written, with null subsystem and defect id replaced by defaults.
 */
using valtaZo.PAMS.DataAccess.Sync;
using System;

namespace valtaZo.PAMS.DataAccess
{
    public sealed class PreStartCheck : ListEntityBase
    {
        /// <summary>
        /// Description and subsystem start as empty strings, not null.
        /// </summary>
        string _description = string.Empty;
        byte _severity;
        string _subsystem = string.Empty;
        int? _defectId;
        bool _commitDescription;
        bool _commitSeverity;
        bool _commitSubsystem;
        bool _commitDefectId;

        public string Description
        {
            get { return _description; }
            set { _description = value; _commitDescription = true; }
        }

        public byte Severity
        {
            get { return _severity; }
            set { _severity = value; _commitSeverity = true; }
        }

        public string Subsystem
        {
            get { return _subsystem; }
            set { _subsystem = value; _commitSubsystem = true; }
        }

        public int? DefectId
        {
            get { return _defectId; }
            set { _defectId = value; _commitDefectId = true; }
        }

        public override void ToSyncXElement(SyncXElement xelm)
        {
            // Checked before anything is written, because the code attribute is filled from the
            // description below.
            if(!string.IsNullOrEmpty(Code))
            {
                throw new ApplicationException("PreStartCheck can't have a code");
            }

            base.ToSyncXElement(xelm);

            xelm.Name = "prestartcheck";

            if(_commitDescription)
            {
                // SetAttributeValue replaces any code attribute already on the element rather than
                // adding a second one.
                xelm.SetAttributeValue("code", _description);
            }

            if(_commitSeverity)
            {
                xelm.AddAttribute("severity", (ushort)_severity);
            }

            if(_commitSubsystem)
            {
                // A null subsystem is written as an empty string.
                xelm.AddAttribute("subsystem", Subsystem ?? string.Empty);
            }

            if(_commitDefectId)
            {
                // A null defect id is written as 0.
                xelm.AddAttribute("defectid", _defectId.GetValueOrDefault());
            }
        }
    }
}
