/*
 * The other half of Project: creating and releasing the native project, reading a .tp3 file, and
 * reading its coordinate system, TINs, points, polylines and labels by layer and index.
 */
using System;
using System.Runtime.InteropServices;

namespace PelleTor
{
    public partial class Project
    {
        public unsafe Project()
        {
            this._project = NativeMethods.ProjectNew();
            // The layer value a TIN reports when it belongs to no layer.
            this.NoLayer = ushort.MaxValue;
        }

        private unsafe void DisposeNative()
        {
            NativeMethods.ProjectDelete(this._project);
            this._project = null;
        }

        /// <summary>status is 0 on success and above 0 when the file could not be read.</summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool ReadTP3(string path, out int status)
        {
            var flag = NativeMethods.ProjectReadTP3(this._project, path, out status);
            GC.KeepAlive(this);
            return flag;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool TryGetCoordSystemInfo(out string projection, out string datum, out string geoid)
        {
            var flag = NativeMethods.ProjectGetCoordSystemInfo(this._project, out var p, out var d, out var g);
            projection = new string(p);
            datum = new string(d);
            geoid = new string(g);
            GC.KeepAlive(this);
            return flag;
        }

        /// <summary>On success the caller receives a new Tin copied from the project and should dispose it.</summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool TryGetTin(ushort index, out ushort layer, out Tin tin, out uint rgb)
        {
            tin = null;
            var tin1 = new Tin();
            var flag = NativeMethods.ProjectGetTin(this._project, index, out layer, tin1._selvatroTin, out rgb);
            if (flag)
                tin = tin1;
            else
                tin1.Dispose();
            GC.KeepAlive(this);
            return flag;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetPoint(ushort layer, uint index, out double east, out double north, out double z, out string name, out string comment, out uint rgb)
        {
            var flag = NativeMethods.ProjectGetPoint(this._project, layer, index, out east, out north, out z, out var n, out var c, out rgb);
            name = new string(n);
            comment = new string(c);
            GC.KeepAlive(this);
            return flag;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetPolyline(ushort layer, ushort index, out ushort numberOfVertices, out bool closed, out uint rgb)
        {
            var flag = NativeMethods.ProjectGetPolyline(this._project, layer, index, out numberOfVertices, out closed, out rgb);
            GC.KeepAlive(this);
            return flag;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetPolylineVertex(ushort layer, ushort polyline, ushort vertex, out double east, out double north, out double z)
        {
            var flag = NativeMethods.ProjectGetPolylineVertex(this._project, layer, polyline, vertex, out east, out north, out z);
            GC.KeepAlive(this);
            return flag;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetLabel(ushort layer, ushort index, out string text, out double east, out double north, out double rotation, out double height, out uint rgb)
        {
            var flag = NativeMethods.ProjectGetLabel(this._project, layer, index, out var t, out east, out north, out rotation, out height, out rgb);
            text = new string(t);
            GC.KeepAlive(this);
            return flag;
        }
    }
}
