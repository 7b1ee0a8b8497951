/*
 * Stand-in for netDxf's entities (the types and members the program draws).
 */
using System.Collections.Generic;
using netDxf.Blocks;
using netDxf.Tables;

namespace netDxf.Entities
{
    public abstract class EntityObject
    {
        /// <summary>
        /// Null until set in this stub, unlike netDxf's entities, which start on the default layer
        /// "0".
        /// </summary>
        public Layer Layer { get; set; }
        public AciColor Color { get; set; } = AciColor.ByLayer;
        /// <summary>
        /// No initializer, so it is (0, 0, 0) until set, unlike netDxf's entities, which start with
        /// Vector3.UnitZ.
        /// </summary>
        public Vector3 Normal { get; set; }
    }

    public class Line : EntityObject
    {
        public Vector3 StartPoint { get; set; }
        public Vector3 EndPoint { get; set; }
        public double Thickness { get; set; }
    }

    public class Arc : EntityObject
    {
        public Vector3 Center { get; set; }
        public double Radius { get; set; }
        public double StartAngle { get; set; }
        public double EndAngle { get; set; }
        public double Thickness { get; set; }
    }

    public class Circle : EntityObject
    {
        public Vector3 Center { get; set; }
        public double Radius { get; set; }
        public double Thickness { get; set; }
    }

    // MajorAxis and MinorAxis are full lengths; the angles (degrees) are the ellipse parameters.
    public class Ellipse : EntityObject
    {
        public Vector3 Center { get; set; }
        public double MajorAxis { get; set; }
        public double MinorAxis { get; set; }
        public double Rotation { get; set; }
        public double StartAngle { get; set; }
        public double EndAngle { get; set; }
        public double Thickness { get; set; }
    }

    public class Point : EntityObject
    {
        public Vector3 Position { get; set; }
        public double Thickness { get; set; }
    }

    public class Face3d : EntityObject
    {
        public Vector3 FirstVertex { get; set; }
        public Vector3 SecondVertex { get; set; }
        public Vector3 ThirdVertex { get; set; }
        public Vector3 FourthVertex { get; set; }
    }

    public class Insert : EntityObject
    {
        public Block Block { get; set; }
        public Vector3 Position { get; set; }
        public Vector3 Scale { get; set; } = new Vector3(1, 1, 1);
        public double Rotation { get; set; }
    }

    public enum TextAlignment
    {
        TopLeft, TopCenter, TopRight, MiddleLeft, MiddleCenter, MiddleRight,
        BottomLeft, BottomCenter, BottomRight, BaselineLeft, BaselineCenter, BaselineRight
    }

    public class Text : EntityObject
    {
        public string Value { get; set; }
        public Vector3 Position { get; set; }
        public double Rotation { get; set; }
        public double Height { get; set; }
        public TextAlignment Alignment { get; set; } = TextAlignment.BaselineLeft;
    }

    public class LwPolylineVertex
    {
        public Vector2 Position { get; set; }
    }

    public class LwPolyline : EntityObject
    {
        public List<LwPolylineVertex> Vertexes { get; } = new List<LwPolylineVertex>();
        public bool IsClosed { get; set; }
    }

    public class PolylineVertex
    {
        public Vector3 Position { get; set; }
    }

    public class Polyline : EntityObject
    {
        public List<PolylineVertex> Vertexes { get; } = new List<PolylineVertex>();
        public bool IsClosed { get; set; }
    }

    public class MLineVertex
    {
        public Vector2 Location { get; set; }
    }

    public class MLine : EntityObject
    {
        public List<MLineVertex> Vertexes { get; } = new List<MLineVertex>();
        public bool IsClosed { get; set; }
    }
}
