/*
 * Holds one device parameter reading: an untyped value plus its UTC update and reading times.
 */
using System;

namespace valtaZo.PAMS.DataAccess
{
    public sealed class ParameterValue : DataEntityBase
    {
        #region Properties

        public UInt32 ParameterId { get; set; }

        public Int32 DeviceId { get; set; }

        public Int32 VendorId { get; set; }

        public object Value { get; set; }

        /// <summary>
        /// Both times default to the base class's UtcMinValue until set.
        /// </summary>
        public DateTime UtcLastUpdate { get; set; } = UtcMinValue;

        public DateTime UtcReadingTime { get; set; } = UtcMinValue;

        #endregion Properties

    }
}
