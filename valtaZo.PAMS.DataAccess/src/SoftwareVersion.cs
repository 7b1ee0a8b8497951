/*
 * Serializes a software version to a version element. Device id and platform are written only once
 * their setters have run.
 */
using valtaZo.PAMS.DataAccess.Sync;
using System;

namespace valtaZo.PAMS.DataAccess
{
    public sealed class SoftwareVersion : ListEntityBase
    {
        int? _deviceId;
        string _platform;
        DateTime _utcCreated;
        bool _commitDeviceId;
        bool _commitPlatform;

        public int? DeviceId
        {
            get { return _deviceId; }
            set { _deviceId = value; _commitDeviceId = true; }
        }

        public string Platform
        {
            get { return _platform; }
            set { _platform = value; _commitPlatform = true; }
        }

        /// <summary>
        /// UtcCreated has no commit flag, and ToSyncXElement never writes it.
        /// </summary>
        public DateTime UtcCreated
        {
            get { return _utcCreated; }
            set { _utcCreated = value; }
        }

        public override void ToSyncXElement(SyncXElement xelm)
        {
            base.ToSyncXElement(xelm);

            xelm.Name = "version";

            if(_commitDeviceId)
            {
                // A null device id is passed on as null, not replaced by 0.
                xelm.AddAttribute("deviceid", _deviceId);
            }

            if(_commitPlatform)
            {
                xelm.AddAttribute("platform", _platform);
            }
        }
    }
}
