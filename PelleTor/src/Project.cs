/*
 * Reads a native 3D project through the _project handle: overall and per-layer counts, layer
 * visibility and colour, and the site calibration, which it can also write. Every member makes one
 * NativeMethods call with the handle and keeps the wrapper reachable until that call returns. It
 * then returns the native result without further checks. Calibration data moves through
 * Localization objects: TryGetLocalization creates and fills one, and SetLocalization passes one
 * back.
 */
using System;
using System.Runtime.InteropServices;

namespace PelleTor
{
    public partial class Project : IDisposable
    {
        /// <summary>
        /// Every member here passes this handle to native code, so it must be set before any of
        /// them is used.
        /// </summary>
        private unsafe Selvatro3DProject *_project;

        public ushort NoLayer;

        public unsafe string Name
        {
            get
            {
                // The name arrives as a native string object. Its characters are read out and
                // copied into a managed string.
                var nativeName = NativeMethods.ProjectGetName(this._project);

                // ReSharper disable once AssignNullToNotNullAttribute
                var str = new string(NativeMethods.NativeStringGetChars((ATL.NativeString*)nativeName));
                GC.KeepAlive(this);
                return str;
            }
        }

        public unsafe ushort NumberOfLayers
        {
            get
            {
                var num = NativeMethods.ProjectGetNumberOfLayers(this._project);
                GC.KeepAlive(this);
                return num;
            }
        }

        public unsafe uint NumberOfPoints
        {
            get
            {
                // Each project-wide total passes the fixed layer value ushort.MaxValue - 1
                // (65534). The same native calls are used by GetNumberOfPoints,
                // GetNumberOfPolylines and GetNumberOfLabels with the caller's layer.
                var num = NativeMethods.ProjectGetNumberOfPoints(this._project, ushort.MaxValue - 1);
                GC.KeepAlive(this);
                return num;
            }
        }

        public unsafe ushort NumberOfPolylines
        {
            get
            {
                var num = NativeMethods.ProjectGetNumberOfPolylines(this._project, ushort.MaxValue - 1);
                GC.KeepAlive(this);
                return num;
            }
        }

        public unsafe ushort NumberOfLabels
        {
            get
            {
                var num = NativeMethods.ProjectGetNumberOfLabels(this._project, ushort.MaxValue - 1);
                GC.KeepAlive(this);
                return num;
            }
        }

        public unsafe ushort NumberOfRegions
        {
            get
            {
                // Regions, surface models, alignments and grids are counted without any layer
                // argument.
                var num = NativeMethods.ProjectGetNumberOfRegions(this._project);
                GC.KeepAlive(this);
                return num;
            }
        }

        public unsafe ushort NumberOfTins
        {
            get
            {
                var num = NativeMethods.ProjectGetNumberOfTins(this._project);
                GC.KeepAlive(this);
                return num;
            }
        }

        public unsafe ushort NumberOfAlignments
        {
            get
            {
                var num = NativeMethods.ProjectGetNumberOfAlignments(this._project);
                GC.KeepAlive(this);
                return num;
            }
        }

        public unsafe ushort NumberOfGrids
        {
            get
            {
                var num = NativeMethods.ProjectGetNumberOfGrids(this._project);
                GC.KeepAlive(this);
                return num;
            }
        }

        public unsafe bool UsesLocalization
        {
            // The result is marshalled as a one-byte bool, and the other bool members here use the
            // same attribute.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                var flag = NativeMethods.ProjectUsesLocalization(this._project);
                GC.KeepAlive(this);
                return flag;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool TryGetLocalization(out Localization localization)
        {
            // This is set first, so localization is null whenever false is returned.
            localization = null;
            // ReSharper disable once UseObjectOrCollectionInitializer
            var localization1 = new Localization();
            // The native call receives the project and the new object's calibration handle. Its
            // bool result decides whether that object is handed out.
            var flag2 = NativeMethods.ProjectGetLocalization(this._project, localization1._selvatroLocalization);
            if (flag2)
            {
                // On success the caller receives the Localization and should dispose it.
                localization = localization1;
            }

            GC.KeepAlive(this);
            return flag2;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetLocalization(Localization localization)
        {
            // The given object's handle is read directly, so a null localization throws before any
            // native call is made.
            var flag = NativeMethods.ProjectSetLocalization(this._project, localization._selvatroLocalization);
            GC.KeepAlive(this);
            return flag;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetLayerVisible(ushort layer)
        {
            // The layer index goes to native code without any range check here.
            var flag = NativeMethods.ProjectGetLayerVisible(this._project, layer);
            GC.KeepAlive(this);
            return flag;
        }

        public unsafe uint GetLayerColor(ushort layer)
        {
            // The colour is returned as the raw native uint and is not unpacked here.
            var num = NativeMethods.ProjectGetLayerColor(this._project, layer);
            GC.KeepAlive(this);
            return num;
        }

        public unsafe uint GetNumberOfPoints(ushort layer)
        {
            var num = NativeMethods.ProjectGetNumberOfPoints(this._project, layer);
            GC.KeepAlive(this);
            return num;
        }

        public unsafe ushort GetNumberOfPolylines(ushort layer)
        {
            var num = NativeMethods.ProjectGetNumberOfPolylines(this._project, layer);
            GC.KeepAlive(this);
            return num;
        }

        public unsafe ushort GetNumberOfLabels(ushort layer)
        {
            var num = NativeMethods.ProjectGetNumberOfLabels(this._project, layer);
            GC.KeepAlive(this);
            return num;
        }

        /// <summary>
        /// DisposeNative runs only when disposing is true.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
                this.DisposeNative();
        }

        public void Dispose()
        {
            // Finalization is suppressed only after the native state has been released.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
