/*
 * Lists the geofence editing modes, from no editing to vertex addition and deletion.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public enum GeofenceEditMode
    {
        NoEdit,
        Select,
        SelectMove,
        AddVertex,
        DeleteVertex
    }
}
