/*
 * Exposes the values of a site calibration held in a native calibration object. Every getter
 * follows one pattern: it passes the handle in _selvatroLocalization to a single NativeMethods
 * call, keeps the wrapper reachable and returns the result. Project.TryGetLocalization fills a new
 * instance from a project, and Project.SetLocalization writes one back. The handle must therefore
 * point at valid native data before any getter is read.
 */
using System;
using System.Runtime.InteropServices;

namespace PelleTor
{
    public partial class Localization : IDisposable
    {
        /// <summary>
        /// Project passes this pointer to the native calls that read a project's calibration into
        /// it and apply it to a project.
        /// </summary>
        internal unsafe SelvatroLocalization *_selvatroLocalization;

        public unsafe short NumberOfControlPoints
        {
            get
            {
                // The native count is narrowed to short, so a count above 32767 wraps negative;
                // for example, 32768 becomes -32768.
                var num = (short) NativeMethods.LocalizationGetNumberOfControlPoints(this._selvatroLocalization);
                // Keeps this wrapper reachable until the native call has returned, so it cannot be
                // collected while its pointer is still in use. Every getter below repeats this
                // step.
                GC.KeepAlive(this);
                return num;
            }
        }

        public unsafe double OriginEast
        {
            get
            {
                // Values come back exactly as the native layer reports them, with no unit
                // conversion or range check here.
                var num = NativeMethods.LocalizationGetOriginEast(this._selvatroLocalization);
                GC.KeepAlive(this);
                return num;
            }
        }

        public unsafe double OriginNorth
        {
            get
            {
                var num = NativeMethods.LocalizationGetOriginNorth(this._selvatroLocalization);
                GC.KeepAlive(this);
                return num;
            }
        }

        public unsafe double OriginLat
        {
            get
            {
                var num = NativeMethods.LocalizationGetOriginLat(this._selvatroLocalization);
                GC.KeepAlive(this);
                return num;
            }
        }

        public unsafe double OriginLon
        {
            get
            {
                var num = NativeMethods.LocalizationGetOriginLon(this._selvatroLocalization);
                GC.KeepAlive(this);
                return num;
            }
        }

        public unsafe double HorizontalScale
        {
            get
            {
                var num = NativeMethods.LocalizationGetHorizontalScale(this._selvatroLocalization);
                GC.KeepAlive(this);
                return num;
            }
        }

        public unsafe double HorizontalRotation
        {
            get
            {
                var num = NativeMethods.LocalizationGetHorizontalRotation(this._selvatroLocalization);
                GC.KeepAlive(this);
                return num;
            }
        }

        public unsafe double VerticalHeightAdjustment
        {
            get
            {
                var num = NativeMethods.LocalizationGetVerticalHeightAdjustment(this._selvatroLocalization);
                GC.KeepAlive(this);
                return num;
            }
        }

        public unsafe double VerticalSlopeNorth
        {
            get
            {
                var num = NativeMethods.LocalizationGetVerticalSlopeNorth(this._selvatroLocalization);
                GC.KeepAlive(this);
                return num;
            }
        }

        public unsafe double VerticalSlopeEast
        {
            get
            {
                var num = NativeMethods.LocalizationGetVerticalSlopeEast(this._selvatroLocalization);
                GC.KeepAlive(this);
                return num;
            }
        }

        public unsafe double MaxHorizontalResidual
        {
            get
            {
                var num = NativeMethods.LocalizationGetMaxHorizontalResidual(this._selvatroLocalization);
                GC.KeepAlive(this);
                return num;
            }
        }

        public unsafe double MaxVerticalResidual
        {
            get
            {
                var num = NativeMethods.LocalizationGetMaxVerticalResidual(this._selvatroLocalization);
                GC.KeepAlive(this);
                return num;
            }
        }

        /// <summary>
        /// Native state is released through DisposeNative only on an explicit Dispose. When
        /// disposing is false, nothing happens here.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
                this.DisposeNative();
        }

        public void Dispose()
        {
            // Dispose(true) runs first, and only after it is finalization suppressed.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
