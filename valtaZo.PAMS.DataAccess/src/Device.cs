using System;
using System.Xml.Linq;
using valtaZo.PAMS.DataAccess.Sync;
using valtaZo.PAMS.DataAccess;

namespace valtaZo.PAMS.DataAccess
{
    /// <summary>
    /// A device entity corresponding to either a gateway or a remote.
    /// </summary>
    public sealed class Device : ListEntityBase
    {
        public Device() { }

        #region Accessors

        private uint _type;
        /// <summary>
        /// The device type defined by Leica such as Loader, Dozer, Dump Truck, etc.
        /// </summary>
        public uint Type
        {
            get { return _type; }
            set { _type = value; _commitType = true; }
        }

        private byte _subType;
        /// <summary>
        /// The device sub type code as defined by the device OEM.
        /// </summary>
        public byte SubType
        {
            get { return _subType; }
            set { _subType = value; _commitSubType = true; }
        }

        private byte _vendor;
        /// <summary>
        /// The device OEM
        /// </summary>
        public byte Vendor
        {
            get { return _vendor; }
            set { _vendor = value; _commitVendor = true; }
        }

        private string _serialNumber = string.Empty;
        /// <summary>
        /// The device serial number.
        /// </summary>
        public string SerialNumber
        {
            get { return _serialNumber; }
            set { _serialNumber = value; _commitSerialNumber = true; }
        }

        private string _description = string.Empty;
        /// <summary>
        /// A user defined description of the device.
        /// </summary>
        public string Description
        {
            get { return _description; }
            set { _description = value; _commitDescription = true; }
        }

        private string _ipAddress = string.Empty;
        /// <summary>
        /// The IP Address of the device.
        /// </summary>
        public string IPAddress
        {
            get { return _ipAddress; }
            set { _ipAddress = value; _commitIPAddress = true; }
        }

        
        private int? _spatialModelId;
        /// <summary>
        /// A reference to the Spatial Model the critical surfaces of the device subscribes to.
        /// </summary>
        public int? SpatialModelId
        {
            get { return _spatialModelId; }
            set { _spatialModelId = value; _commitSpatialModelId = true; }
        }


        private EntityProperty[] _properties;
        /// <summary>
        /// A collection of device specific properties.
        /// </summary>
        public EntityProperty[] Properties
        {
            get { return _properties; }
            set { _properties = value; _commitProperties = true; }
        } 

        #endregion

        #region Predefined Properties

        /// <summary>
        /// A key that may only be used to set the value on a paired device.
        /// The key value equals the unique remote identifier for the device
        /// to enter bypass mode or the zero remote identifier for all paired
        /// remotes.
        /// </summary>
        public static readonly long CommsBypassModePropertyId = 0x04000001;

        #endregion

        #region Information

        private bool _commitType;
        private bool _commitSubType;
        private bool _commitVendor;
        private bool _commitSerialNumber;
        private bool _commitDescription;
        private bool _commitIPAddress;
        private bool _commitSpatialModelId;
        private bool _commitProperties;

        public override void ToSyncXElement(SyncXElement xelm)
        {
            base.ToSyncXElement(xelm);
            xelm.Name = "device";

            if (_commitType)
                xelm.AddAttribute("type", (long)_type);

            if (_commitSubType)
                xelm.AddAttribute("subtype", (ushort)_subType);

            if (_commitVendor)
                xelm.AddAttribute("vendor", (ushort)_vendor);

            if (_commitSerialNumber)
                xelm.AddAttribute("serialno", _serialNumber);

            if (_commitDescription)
                xelm.AddAttribute("description", _description);

            if (_commitIPAddress)
                xelm.AddAttribute("ipaddress", _ipAddress);

            if (_commitSpatialModelId)
                xelm.AddAttribute("spatialmodelid", _spatialModelId);

            if (_commitProperties)
            {
                var xelm_props = new XElement("properties");
                if (_properties != null)
                    foreach (var property in _properties)
                        xelm_props.Add(new XElement("property",
                            new XAttribute("id", property.PropertyId),
                            new XAttribute("value", property.Value)));

                xelm.Add(xelm_props);
            }
        } 

        #endregion
    }
}
