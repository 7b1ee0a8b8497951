/*
 * Wraps one AsBuilt surface (AsBuiltMesh) behind an IDisposable class. The constructor makes it
 * with the bounds and keeps it in _asbuilt. Every other member passes its arguments to it, then
 * calls GC.KeepAlive so the wrapper stays reachable until the call returns. Dispose releases the
 * surface once and clears it.
 */
using System.Runtime.InteropServices;
using System;


namespace valtaZo { namespace AsBuiltNet {


    public class AsBuilt : IDisposable
    {
        private AsBuiltMesh _asbuilt;
        unsafe public AsBuilt(double xmin, double ymin, double xmax, double ymax)
        {
            _asbuilt = new AsBuiltMesh(xmin, ymin, xmax, ymax);
            GC.KeepAlive(this);
        }

        unsafe private void DestroyNative()
        {
            // Every disposal after the first does nothing.
            this._asbuilt = null;
            GC.KeepAlive(this);
        }

        unsafe public void AddPoint(double x, double y, double z)
        {
            _asbuilt.AddPoint(x, y, z);
            GC.KeepAlive(this);
        }

        unsafe public void AddCut(double previousLeftX, double previousLeftY, double previousLeftZ, double previousRightX, double previousRightY, double previousRightZ, double leftX, double leftY, double leftZ, double rightX, double rightY, double rightZ)
        {
            _asbuilt.AddCut(previousLeftX, previousLeftY, previousLeftZ, previousRightX, previousRightY, previousRightZ, leftX, leftY, leftZ, rightX, rightY, rightZ);
            GC.KeepAlive(this);
        }

        unsafe public int NumberOfPoints
        {
            get
            {
                int count = _asbuilt.NumberOfPoints;
                GC.KeepAlive(this);
                return count;
            }
        }

        unsafe public int NumberOfTriangles
        {
            get
            {
                int count = _asbuilt.NumberOfTriangles;
                GC.KeepAlive(this);
                return count;
            }
        }

        public void GetPoint(int index, out double x, out double y, out double z, out bool removed)
        {
            _asbuilt.GetPoint(index, out x, out y, out z, out removed);
            GC.KeepAlive(this);
        }

        public void GetTriangle(int index, out int index0, out int index1, out int index2, out double maxEdgeLength, out bool removed)
        {
            _asbuilt.GetTriangle(index, out index0, out index1, out index2, out maxEdgeLength, out removed);
            GC.KeepAlive(this);
        }

        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // With disposing false nothing is released, so the native memory is freed only through
            // Dispose().
            if (disposing)
            {
                DestroyNative();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

    };

}}
