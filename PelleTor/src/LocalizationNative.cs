/*
 * The other half of Localization: creating and releasing the native calibration, and converting
 * between WGS84 latitude/longitude (radians) and height and local north, east and elevation.
 */
using System;

namespace PelleTor
{
    public partial class Localization
    {
        internal unsafe Localization()
        {
            this._selvatroLocalization = NativeMethods.LocalizationNew();
        }

        private unsafe void DisposeNative()
        {
            NativeMethods.LocalizationDelete(this._selvatroLocalization);
            this._selvatroLocalization = null;
        }

        public unsafe void Forward(double latitude, double longitude, double height, out double north, out double east, out double z)
        {
            NativeMethods.LocalizationForward(this._selvatroLocalization, latitude, longitude, height, out north, out east, out z);
            GC.KeepAlive(this);
        }

        public unsafe void Reverse(double north, double east, double z, out double latitude, out double longitude, out double height)
        {
            NativeMethods.LocalizationReverse(this._selvatroLocalization, north, east, z, out latitude, out longitude, out height);
            GC.KeepAlive(this);
        }
    }
}
