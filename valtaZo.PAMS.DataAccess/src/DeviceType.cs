/*
 * Describes a device type as a list entity whose numeric Type is written as a "type" attribute on
 * the "devicetype" element only after its setter has run.
 */
using System;
using valtaZo.PAMS.DataAccess.Sync;
using valtaZo.PAMS.DataAccess;

namespace valtaZo.PAMS.DataAccess
{
    /// <summary>
    /// A Device Type entity.
    /// </summary>
    public sealed class DeviceType : ListEntityBase
    {
        #region Public Properties

        private uint _type;
        /// <summary>
        /// The device type defined by the device OEM.
        /// </summary>
        public uint Type
        {
            get { return _type; }
            // Any assignment, even of 0, marks Type for output; an untouched instance writes no
            // type attribute.
            set { _type = value; _commitType = true; }
        }
        
        #endregion

        #region Information

        private bool _commitType;
        public override void ToSyncXElement(SyncXElement xelm)
        {
            base.ToSyncXElement(xelm);
            xelm.Name = "devicetype";

            // The uint is widened to long, so 4294967295 is written as that positive number.
            if (_commitType)
                xelm.AddAttribute("type", (long)_type);
        } 
        #endregion
    }
}
