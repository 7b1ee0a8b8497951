/*
 * These are plain data shapes for a spatial model: a footprint made of 2D vertices, and a geometry
 * made of named extruded components, each given as lines between two 3D vertices. SpatialModel
 * holds one footprint and one geometry, but its sync output carries only the base attributes and
 * the element name.
 */
using System.Data.SqlTypes;
using System.IdentityModel.Tokens.Jwt;
using System.Xml.Linq;
using valtaZo.PAMS.DataAccess.Sync;

namespace valtaZo.PAMS.DataAccess
{
    public class Footprint
    {
        public Vertex2d[] Vertices { get; set; }
    }

    public class Geometry
    {
        public ExtrudedComponent[] Components { get; set; }
    }

    public class ExtrudedComponent
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public ExtrusionLine[] ExtrusionLines { get; set; }
    }

    public class ExtrusionLine
    {
        public Vertex3d V1 { get; set; }
        public Vertex3d V2 { get; set; }
    }

    public class Vertex2d
    {
        public double X { get; set; }
        public double Y { get; set; }
    }

    /// <summary>
    /// A 3D vertex reuses X and Y from Vertex2d and adds Z.
    /// </summary>
    public class Vertex3d : Vertex2d
    {
        public double Z { get; set; }
    }

    public class SpatialModel : ListEntityBase
    {
        public Footprint Footprint { get; set; }
        public Geometry Geometry { get; set; }

        public override void ToSyncXElement(SyncXElement xelm)
        {
            // Footprint and Geometry are not written here.
            base.ToSyncXElement(xelm);
            xelm.Name = "spatialmodel";
        }
    }
}
