/*
 * Wraps one natively allocated object behind a managed IDisposable class. The constructor
 * allocates an 8-byte native block and passes it, with the bounds, to Module1.hg, keeping the
 * returned pointer in _asbuilt. Every other member passes that pointer and its arguments to a
 * Module1 function, then calls GC.KeepAlive so the wrapper stays reachable until the native call
 * returns. Dispose releases the pointer once and clears it.
 */
using System.Runtime.InteropServices;
using System;


namespace valtaZo { namespace AsBuiltNet {


    public class AsBuilt : IDisposable
    {
        unsafe private valtaZo.AsBuilt.AsBuilt* _asbuilt;
        unsafe public AsBuilt(double xmin, double ymin, double xmax, double ymax)
        {
            valtaZo.AsBuilt.AsBuilt* memory = (valtaZo.AsBuilt.AsBuilt*)Module1.@new(8ul);
            bool constructed = false;
            valtaZo.AsBuilt.AsBuilt* native;
            // If Module1.hg throws, constructed stays false and the finally block deletes the
            // 8-byte block; on success that block is owned through _asbuilt instead.
            try
            {
                native = memory != null ? Module1.hg(memory, xmin, ymin, xmax, ymax) : null;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    Module1.delete((void*)memory);
                }
            }
            _asbuilt = native;
            GC.KeepAlive(this);
        }

        unsafe private void DestroyNative()
        {
            valtaZo.AsBuilt.AsBuilt* native = this._asbuilt;
            // This null check, together with the clearing below, makes every disposal after the
            // first do nothing.
            if (native != null)
            {
                // Module1.hf receives the pointer while its memory is still allocated, and only
                // then is the block deleted.
                Module1.hf(native);
                Module1.delete((void*)native);
                this._asbuilt = null;
            }
            GC.KeepAlive(this);
        }

        unsafe public void AddPoint(double x, double y, double z)
        {
            Module1.he(_asbuilt, x, y, z);
            GC.KeepAlive(this);
        }

        unsafe public void AddCut(double previousLeftX, double previousLeftY, double previousLeftZ, double previousRightX, double previousRightY, double previousRightZ, double leftX, double leftY, double leftZ, double rightX, double rightY, double rightZ)
        {
            Module1.hd(_asbuilt, previousLeftX, previousLeftY, previousLeftZ, previousRightX, previousRightY, previousRightZ, leftX, leftY, leftZ, rightX, rightY, rightZ);
            GC.KeepAlive(this);
        }

        unsafe public int NumberOfPoints
        {
            get
            {
                int count = Module1.hc(_asbuilt);
                GC.KeepAlive(this);
                return count;
            }
        }

        unsafe public int NumberOfTriangles
        {
            get
            {
                int count = Module1.hb(_asbuilt);
                GC.KeepAlive(this);
                return count;
            }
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
