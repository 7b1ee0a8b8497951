/*
 * Stand-in for netDxf's DxfDocument. Load reads an ASCII DXF file's layers, blocks and the
 * entities the program draws (LINE, ARC, CIRCLE, ELLIPSE, POINT, TEXT, LWPOLYLINE, POLYLINE,
 * MLINE, 3DFACE, INSERT) into its lists; other entities, and polygon and polyface meshes, are skipped.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using netDxf.Blocks;
using netDxf.Entities;
using netDxf.Tables;
using Group = System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, string>>;

namespace netDxf
{
    public class DxfDocument
    {
        public List<Arc> Arcs { get; } = new List<Arc>();
        public List<Circle> Circles { get; } = new List<Circle>();
        public List<Ellipse> Ellipses { get; } = new List<Ellipse>();
        public List<Face3d> Faces3d { get; } = new List<Face3d>();
        public List<Insert> Inserts { get; } = new List<Insert>();
        public List<Line> Lines { get; } = new List<Line>();
        public List<Point> Points { get; } = new List<Point>();
        public List<LwPolyline> LwPolylines { get; } = new List<LwPolyline>();
        public List<Polyline> Polylines { get; } = new List<Polyline>();
        public List<MLine> MLines { get; } = new List<MLine>();
        public List<Text> Texts { get; } = new List<Text>();

        readonly Dictionary<string, Layer> _layers = new Dictionary<string, Layer>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Block> _blocks = new Dictionary<string, Block>(StringComparer.OrdinalIgnoreCase);
        // Inserts with their block's name and the block they sit in (null: the drawing itself).
        readonly List<Tuple<Insert, string, Block>> _inserts = new List<Tuple<Insert, string, Block>>();
        readonly Group _g = new Group();
        int _i;

        /// <summary>
        /// Reads only ASCII files, in the system's default encoding, unlike netDxf, which also
        /// loads binary DXF files.
        /// </summary>
        public static DxfDocument Load(string file)
        {
            var lines = File.ReadAllLines(file, Encoding.Default);
            var doc = new DxfDocument();
            for (int i = 0; i + 1 < lines.Length; i += 2)
                doc._g.Add(new KeyValuePair<int, string>(int.Parse(lines[i].Trim(), CultureInfo.InvariantCulture), lines[i + 1].Trim()));
            doc.Read();
            return doc;
        }

        void Read()
        {
            while (_i + 1 < _g.Count)
            {
                if (!Is("SECTION")) { _i++; continue; }
                string section = _g[_i + 1].Value;
                Block block = null;
                for (_i += 2; _i < _g.Count && !Is("ENDSEC");)
                {
                    if (_g[_i].Key != 0) { _i++; continue; }
                    string type = _g[_i].Value;
                    var e = ReadGroup();
                    if (section == "TABLES" && type == "LAYER")
                    {
                        // A negative colour marks a layer that is off.
                        var layer = GetLayer(Str(e, 2, "0"));
                        var color = (short)Num(e, 62, 7);
                        layer.IsVisible = color >= 0;
                        layer.Color = new AciColor(Math.Abs(color));
                    }
                    else if (section == "BLOCKS" && type == "BLOCK")
                        _blocks[Str(e, 2, "")] = block = new Block(Str(e, 2, "")) { Layer = GetLayer(Str(e, 8, "0")), Origin = Vec(e, 10) };
                    else if (section == "BLOCKS" && type == "ENDBLK")
                        block = null;
                    else if (section == "ENTITIES" || block != null)
                    {
                        var o = ReadEntity(type, e);
                        if (o is Insert insert)
                            _inserts.Add(Tuple.Create(insert, Str(e, 2, ""), block));
                        if (o != null && block != null)
                            block.Entities.Add(o);
                        else if (o != null && !(o is Insert))
                            Add(o);
                    }
                }
            }
            foreach (var t in _inserts)
                if (_blocks.TryGetValue(t.Item2, out var b))
                {
                    t.Item1.Block = b;
                    if (t.Item3 == null)
                        Inserts.Add(t.Item1);
                }
        }

        EntityObject ReadEntity(string type, Group e)
        {
            EntityObject o;
            switch (type)
            {
                case "LINE": o = new Line { StartPoint = Vec(e, 10), EndPoint = Vec(e, 11), Thickness = Num(e, 39) }; break;
                case "ARC": o = new Arc { Center = Vec(e, 10), Radius = Num(e, 40), StartAngle = Num(e, 50), EndAngle = Num(e, 51), Thickness = Num(e, 39) }; break;
                case "CIRCLE": o = new Circle { Center = Vec(e, 10), Radius = Num(e, 40), Thickness = Num(e, 39) }; break;
                case "POINT": o = new Point { Position = Vec(e, 10), Thickness = Num(e, 39) }; break;
                case "3DFACE": o = new Face3d { FirstVertex = Vec(e, 10), SecondVertex = Vec(e, 11), ThirdVertex = Vec(e, 12), FourthVertex = Vec(e, 13) }; break;
                case "INSERT": o = new Insert { Position = Vec(e, 10), Scale = new Vector3(Num(e, 41, 1), Num(e, 42, 1), Num(e, 43, 1)), Rotation = Num(e, 50) }; break;
                case "ELLIPSE":
                    // Code 11 is the end of the major axis from the centre, 40 the minor/major ratio, 41/42 the parameters in radians.
                    Vector3 axis = Vec(e, 11);
                    double major = 2 * Math.Sqrt(axis.X * axis.X + axis.Y * axis.Y + axis.Z * axis.Z);
                    o = new Ellipse
                    {
                        Center = Vec(e, 10), MajorAxis = major, MinorAxis = major * Num(e, 40, 1), Rotation = Math.Atan2(axis.Y, axis.X) * 180 / Math.PI,
                        StartAngle = Num(e, 41) * 180 / Math.PI, EndAngle = Num(e, 42, 2 * Math.PI) * 180 / Math.PI, Thickness = Num(e, 39)
                    };
                    break;
                case "TEXT":
                    // 72: 0 left, 1 centre, 2 right, 3 aligned, 4 middle, 5 fit; 73: 0 baseline, 1 bottom, 2 middle, 3 top.
                    int h = (int)Num(e, 72), v = Math.Min(3, (int)Num(e, 73));
                    bool first = h == 3 || h == 5 || (h == 0 && v == 0) || Str(e, 11) == null;
                    o = new Text
                    {
                        Value = Str(e, 1, ""), Position = first ? Vec(e, 10) : Vec(e, 11), Rotation = Num(e, 50), Height = Num(e, 40),
                        Alignment = h == 4 && v == 0 ? TextAlignment.MiddleCenter : (TextAlignment)((3 - v) * 3 + (h == 3 || h == 5 ? 0 : Math.Min(h, 2)))
                    };
                    break;
                // Only vertex positions and the closed flag are kept here, so arc segments come
                // out straight, unlike netDxf, which also reads each vertex's bulge (code 42), its
                // widths and the polyline's elevation.
                case "LWPOLYLINE":
                    var lw = new LwPolyline { IsClosed = ((int)Num(e, 70) & 1) != 0 };
                    double x = 0;
                    foreach (var p in e)
                        if (p.Key == 10) x = Parse(p.Value);
                        else if (p.Key == 20) lw.Vertexes.Add(new LwPolylineVertex { Position = new Vector2(x, Parse(p.Value)) });
                    o = lw;
                    break;
                // Only vertex locations and the closed flag are kept here, unlike netDxf's MLine,
                // which also reads its style, scale and justification.
                case "MLINE":
                    var ml = new MLine { IsClosed = ((int)Num(e, 71) & 2) != 0 };
                    double mx = 0;
                    foreach (var p in e)
                        if (p.Key == 11) mx = Parse(p.Value);
                        else if (p.Key == 21) ml.Vertexes.Add(new MLineVertex { Location = new Vector2(mx, Parse(p.Value)) });
                    o = ml;
                    break;
                case "POLYLINE":
                    // Its VERTEX records follow; the SEQEND after them is skipped as an unknown entity.
                    int flags = (int)Num(e, 70);
                    // These meshes are dropped here, unlike netDxf, which reads them as
                    // PolyfaceMesh and PolygonMesh entities.
                    if ((flags & (16 | 64)) != 0)
                        return null;
                    var pl = new Polyline { IsClosed = (flags & 1) != 0 };
                    while (_i < _g.Count && Is("VERTEX"))
                    {
                        var vertex = ReadGroup();
                        if (((int)Num(vertex, 70) & 16) == 0)
                            pl.Vertexes.Add(new PolylineVertex { Position = Vec(vertex, 10) });
                    }
                    o = pl;
                    break;
                default: return null;
            }
            o.Layer = GetLayer(Str(e, 8, "0"));
            // True colours (code 420) are ignored here, unlike netDxf, which reads them into the
            // entity's colour.
            if (Str(e, 62) != null)
                o.Color = new AciColor((short)Num(e, 62));
            o.Normal = new Vector3(Num(e, 210), Num(e, 220), Num(e, 230, 1));
            return o;
        }

        void Add(EntityObject o)
        {
            switch (o)
            {
                case Arc a: Arcs.Add(a); break;
                case Circle c: Circles.Add(c); break;
                case Ellipse el: Ellipses.Add(el); break;
                case Face3d f: Faces3d.Add(f); break;
                case Line l: Lines.Add(l); break;
                case Point p: Points.Add(p); break;
                case LwPolyline lw: LwPolylines.Add(lw); break;
                case Polyline pl: Polylines.Add(pl); break;
                case MLine ml: MLines.Add(ml); break;
                case Text t: Texts.Add(t); break;
            }
        }

        Layer GetLayer(string name)
        {
            if (!_layers.TryGetValue(name, out var layer))
                _layers[name] = layer = new Layer(name);
            return layer;
        }

        bool Is(string type) => _g[_i].Key == 0 && _g[_i].Value == type;

        // The group codes after the (0, type) at _i, up to the next 0; leaves _i on that 0.
        Group ReadGroup()
        {
            var e = new Group();
            for (_i++; _i < _g.Count && _g[_i].Key != 0; _i++)
                e.Add(_g[_i]);
            return e;
        }

        static string Str(Group e, int code, string otherwise = null)
        {
            foreach (var p in e)
                if (p.Key == code)
                    return p.Value;
            return otherwise;
        }

        static double Parse(string s) => double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);

        static double Num(Group e, int code, double otherwise = 0)
        {
            string s = Str(e, code);
            return s == null ? otherwise : Parse(s);
        }

        static Vector3 Vec(Group e, int code) => new Vector3(Num(e, code), Num(e, code + 10), Num(e, code + 20));
    }
}
