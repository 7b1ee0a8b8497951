/*
 * Pairs a start vertex index with a Geofence as a plain settable holder.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public class Edge
    {
        public int StartVertexIndex { get; set; }

        public Geofence Geofence { get; set; }
    }
}
