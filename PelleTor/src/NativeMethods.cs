/*
 * Interop declarations of the native Selvatro design-file library ("Selvatro": Selvatro.dll on
 * Windows, libSelvatro.so under Mono). Strings go in as UTF-8 and come back as UTF-16 characters
 * owned by the native object.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace PelleTor
{
    /// <summary>
    /// Removes the runtime's stack walk for unmanaged-code permission on every call declared in
    /// this class.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    internal static unsafe class NativeMethods
    {
        /// <summary>
        /// Given without an extension, so the loader appends each platform's own suffix and prefix.
        /// </summary>
        private const string Lib = "Selvatro";
        /// <summary>
        /// The native exports use cdecl, where the caller clears the stack; a mismatch corrupts the
        /// stack on return.
        /// </summary>
        private const CallingConvention Cc = CallingConvention.Cdecl;
        /// <summary>
        /// Each string marked with this is copied into a zero-terminated buffer that is freed when
        /// the call returns, so the library must copy any text it keeps.
        /// </summary>
        private const UnmanagedType Utf8 = UnmanagedType.LPUTF8Str;

        /// <summary>
        /// Returns a pointer into storage of the native string; callers turn such pointers into
        /// strings at once with new string(char*), which reads up to the first zero char and gives
        /// an empty string for a null pointer.
        /// </summary>
        [DllImport(Lib, CallingConvention = Cc)] internal static extern char* NativeStringGetChars(ATL.NativeString* str);

        /// <summary>
        /// Each ProjectNew is paired with one ProjectDelete; Project.DisposeNative nulls its
        /// pointer after the delete.
        /// </summary>
        [DllImport(Lib, CallingConvention = Cc)] internal static extern Selvatro3DProject* ProjectNew();
        [DllImport(Lib, CallingConvention = Cc)] internal static extern void ProjectDelete(Selvatro3DProject* project);
        /// <summary>
        /// U1 marshals the native one-byte bool; without it .NET reads a four-byte Win32 BOOL and
        /// picks up stray bytes. The same holds for every bool return and bool out below.
        /// </summary>
        [DllImport(Lib, CallingConvention = Cc)] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool ProjectReadTP3(Selvatro3DProject* project, [MarshalAs(Utf8)] string path, out int status);
        /// <summary>
        /// Returns a NativeString that gives its text only through NativeStringGetChars.
        /// </summary>
        [DllImport(Lib, CallingConvention = Cc)] internal static extern ATL.NativeString* ProjectGetName(Selvatro3DProject* project);
        /// <summary>
        /// Layer counts and layer arguments are ushort throughout, so a project can address layers
        /// 0 to 65535.
        /// </summary>
        [DllImport(Lib, CallingConvention = Cc)] internal static extern ushort ProjectGetNumberOfLayers(Selvatro3DProject* project);
        /// <summary>
        /// Points per layer are counted in uint and indexed with uint in ProjectGetPoint, while
        /// polylines and labels use ushort.
        /// </summary>
        [DllImport(Lib, CallingConvention = Cc)] internal static extern uint ProjectGetNumberOfPoints(Selvatro3DProject* project, ushort layer);
        [DllImport(Lib, CallingConvention = Cc)] internal static extern ushort ProjectGetNumberOfPolylines(Selvatro3DProject* project, ushort layer);
        [DllImport(Lib, CallingConvention = Cc)] internal static extern ushort ProjectGetNumberOfLabels(Selvatro3DProject* project, ushort layer);
        /// <summary>
        /// Regions, TINs, alignments and grids are counted for the whole project, not per layer.
        /// </summary>
        [DllImport(Lib, CallingConvention = Cc)] internal static extern ushort ProjectGetNumberOfRegions(Selvatro3DProject* project);
        [DllImport(Lib, CallingConvention = Cc)] internal static extern ushort ProjectGetNumberOfTins(Selvatro3DProject* project);
        [DllImport(Lib, CallingConvention = Cc)] internal static extern ushort ProjectGetNumberOfAlignments(Selvatro3DProject* project);
        [DllImport(Lib, CallingConvention = Cc)] internal static extern ushort ProjectGetNumberOfGrids(Selvatro3DProject* project);
        [DllImport(Lib, CallingConvention = Cc)] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool ProjectUsesLocalization(Selvatro3DProject* project);
        /// <summary>
        /// Fills a localization the caller made, as with LocalizationNew, rather than returning a
        /// new one; the setter takes one the same way.
        /// </summary>
        [DllImport(Lib, CallingConvention = Cc)] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool ProjectGetLocalization(Selvatro3DProject* project, SelvatroLocalization* localization);
        [DllImport(Lib, CallingConvention = Cc)] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool ProjectSetLocalization(Selvatro3DProject* project, SelvatroLocalization* localization);
        [DllImport(Lib, CallingConvention = Cc)] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool ProjectGetLayerVisible(Selvatro3DProject* project, ushort layer);
        [DllImport(Lib, CallingConvention = Cc)] internal static extern uint ProjectGetLayerColor(Selvatro3DProject* project, ushort layer);
        /// <summary>
        /// The three pointers stay owned by the project; Project.TryGetCoordSystemInfo copies them
        /// into strings before returning.
        /// </summary>
        [DllImport(Lib, CallingConvention = Cc)] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool ProjectGetCoordSystemInfo(Selvatro3DProject* project, out char* projection, out char* datum, out char* geoid);
        /// <summary>
        /// Copies into a TIN the caller made; Project.TryGetTin passes one from TinNew and deletes
        /// it when this returns false.
        /// </summary>
        [DllImport(Lib, CallingConvention = Cc)] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool ProjectGetTin(Selvatro3DProject* project, ushort index, out ushort layer, SelvatroTIN* tin, out uint rgb);
        /// <summary>
        /// Outputs come east then north, while LocalizationForward and LocalizationReverse use
        /// north then east, so positional arguments are easy to swap.
        /// </summary>
        [DllImport(Lib, CallingConvention = Cc)] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool ProjectGetPoint(Selvatro3DProject* project, ushort layer, uint index, out double east, out double north, out double z, out char* name, out char* comment, out uint rgb);
        [DllImport(Lib, CallingConvention = Cc)] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool ProjectGetPolyline(Selvatro3DProject* project, ushort layer, ushort index, out ushort numberOfVertices, [MarshalAs(UnmanagedType.U1)] out bool closed, out uint rgb);
        /// <summary>
        /// polyline and vertex are ushort indices; vertex goes with the numberOfVertices that
        /// ProjectGetPolyline reports for the same layer and index.
        /// </summary>
        [DllImport(Lib, CallingConvention = Cc)] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool ProjectGetPolylineVertex(Selvatro3DProject* project, ushort layer, ushort polyline, ushort vertex, out double east, out double north, out double z);
        /// <summary>
        /// text is a pointer owned by the project, and Project.GetLabel copies it at once.
        /// </summary>
        [DllImport(Lib, CallingConvention = Cc)] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool ProjectGetLabel(Selvatro3DProject* project, ushort layer, ushort index, out char* text, out double east, out double north, out double rotation, out double height, out uint rgb);

        /// <summary>
        /// Each TinNew is paired with one TinDelete.
        /// </summary>
        [DllImport(Lib, CallingConvention = Cc)] internal static extern SelvatroTIN* TinNew();
        [DllImport(Lib, CallingConvention = Cc)] internal static extern void TinDelete(SelvatroTIN* tin);
        /// <summary>
        /// Returns the characters directly, unlike ProjectGetName, which goes through a
        /// NativeString.
        /// </summary>
        [DllImport(Lib, CallingConvention = Cc)] internal static extern char* TinGetName(SelvatroTIN* tin);
        /// <summary>
        /// Counts here are int, matching the int index of TinGetNthPoint and TinGetNthTriangle.
        /// </summary>
        [DllImport(Lib, CallingConvention = Cc)] internal static extern int TinGetNumberOfPoints(SelvatroTIN* tin);
        [DllImport(Lib, CallingConvention = Cc)] internal static extern int TinGetNumberOfTriangles(SelvatroTIN* tin);
        [DllImport(Lib, CallingConvention = Cc)] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool TinGetExtents(SelvatroTIN* tin, out double minX, out double minY, out double maxX, out double maxY);
        [DllImport(Lib, CallingConvention = Cc)] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool TinGetNthPoint(SelvatroTIN* tin, int index, out double x, out double y, out double z);
        /// <summary>
        /// p1, p2 and p3 are point indices, as used by TinGetNthPoint.
        /// </summary>
        [DllImport(Lib, CallingConvention = Cc)] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool TinGetNthTriangle(SelvatroTIN* tin, int index, out int p1, out int p2, out int p3);
        /// <summary>
        /// Each array goes in as a pointer to its first element, pinned only for the call, and each
        /// length is its element count: Tin.SetTinData passes xyz.Length, so two points give 6. The
        /// library must copy what it keeps.
        /// </summary>
        [DllImport(Lib, CallingConvention = Cc)] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool TinSetTinData(SelvatroTIN* tin, [MarshalAs(Utf8)] string name, double[] xyz, int xyzLength, int[] triangles, int trianglesLength, int[] breakLines, int breakLinesLength);
        [DllImport(Lib, CallingConvention = Cc)] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool TinWriteTN3(SelvatroTIN* tin, [MarshalAs(Utf8)] string path);

        /// <summary>
        /// Each PointsNew is paired with one PointsDelete.
        /// </summary>
        [DllImport(Lib, CallingConvention = Cc)] internal static extern CSelvatroPoints* PointsNew();
        [DllImport(Lib, CallingConvention = Cc)] internal static extern void PointsDelete(CSelvatroPoints* points);
        [DllImport(Lib, CallingConvention = Cc)] internal static extern char* PointsGetName(CSelvatroPoints* points);
        [DllImport(Lib, CallingConvention = Cc)] internal static extern uint PointsGetTotalNumberOfPoints(CSelvatroPoints* points);
        /// <summary>
        /// The layer number here is int, while Project works with ushort layers.
        /// </summary>
        [DllImport(Lib, CallingConvention = Cc)] internal static extern int PointsAddLayer(CSelvatroPoints* points, [MarshalAs(Utf8)] string name);
        [DllImport(Lib, CallingConvention = Cc)] internal static extern int PointsAddPoint(CSelvatroPoints* points, int layer, int index, [MarshalAs(Utf8)] string name, double x, double y, double z);
        [DllImport(Lib, CallingConvention = Cc)] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool PointsWritePT3(CSelvatroPoints* points, [MarshalAs(Utf8)] string path);

        /// <summary>
        /// Each LineworkNew is paired with one LineworkDelete.
        /// </summary>
        [DllImport(Lib, CallingConvention = Cc)] internal static extern SelvatroLinework* LineworkNew();
        [DllImport(Lib, CallingConvention = Cc)] internal static extern void LineworkDelete(SelvatroLinework* linework);
        [DllImport(Lib, CallingConvention = Cc)] internal static extern int LineworkAddLayer(SelvatroLinework* linework, [MarshalAs(Utf8)] string name);
        [DllImport(Lib, CallingConvention = Cc)] internal static extern int LineworkAddPolyline(SelvatroLinework* linework, int layer, uint rgb);
        /// <summary>
        /// Vertices take four doubles, x, y, z and w, where the project's polyline vertices give
        /// three.
        /// </summary>
        [DllImport(Lib, CallingConvention = Cc)] internal static extern int LineworkAddPolylineVertex(SelvatroLinework* linework, int layer, int line, double x, double y, double z, double w);
        [DllImport(Lib, CallingConvention = Cc)] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool LineworkWriteLN3(SelvatroLinework* linework, [MarshalAs(Utf8)] string path);

        /// <summary>
        /// Each LocalizationNew is paired with one LocalizationDelete; the getters return bare
        /// doubles with no success flag.
        /// </summary>
        [DllImport(Lib, CallingConvention = Cc)] internal static extern SelvatroLocalization* LocalizationNew();
        [DllImport(Lib, CallingConvention = Cc)] internal static extern void LocalizationDelete(SelvatroLocalization* localization);
        [DllImport(Lib, CallingConvention = Cc)] internal static extern int LocalizationGetNumberOfControlPoints(SelvatroLocalization* localization);
        [DllImport(Lib, CallingConvention = Cc)] internal static extern double LocalizationGetOriginEast(SelvatroLocalization* localization);
        [DllImport(Lib, CallingConvention = Cc)] internal static extern double LocalizationGetOriginNorth(SelvatroLocalization* localization);
        [DllImport(Lib, CallingConvention = Cc)] internal static extern double LocalizationGetOriginLat(SelvatroLocalization* localization);
        [DllImport(Lib, CallingConvention = Cc)] internal static extern double LocalizationGetOriginLon(SelvatroLocalization* localization);
        [DllImport(Lib, CallingConvention = Cc)] internal static extern double LocalizationGetHorizontalScale(SelvatroLocalization* localization);
        [DllImport(Lib, CallingConvention = Cc)] internal static extern double LocalizationGetHorizontalRotation(SelvatroLocalization* localization);
        [DllImport(Lib, CallingConvention = Cc)] internal static extern double LocalizationGetVerticalHeightAdjustment(SelvatroLocalization* localization);
        [DllImport(Lib, CallingConvention = Cc)] internal static extern double LocalizationGetVerticalSlopeNorth(SelvatroLocalization* localization);
        [DllImport(Lib, CallingConvention = Cc)] internal static extern double LocalizationGetVerticalSlopeEast(SelvatroLocalization* localization);
        [DllImport(Lib, CallingConvention = Cc)] internal static extern double LocalizationGetMaxHorizontalResidual(SelvatroLocalization* localization);
        [DllImport(Lib, CallingConvention = Cc)] internal static extern double LocalizationGetMaxVerticalResidual(SelvatroLocalization* localization);
        /// <summary>
        /// Neither conversion returns a status, so the caller gets no sign of failure.
        /// </summary>
        [DllImport(Lib, CallingConvention = Cc)] internal static extern void LocalizationForward(SelvatroLocalization* localization, double latitude, double longitude, double height, out double north, out double east, out double z);
        [DllImport(Lib, CallingConvention = Cc)] internal static extern void LocalizationReverse(SelvatroLocalization* localization, double north, double east, double z, out double latitude, out double longitude, out double height);
    }
}
