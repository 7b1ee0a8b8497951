/*
 * The AsBuilt surface: a Delaunay triangulation, built point by point (Bowyer-Watson), of the
 * points added within the bounds, inside a frame of four corners well outside them. Points and
 * triangles keep their index for the mesh's life: a triangle replaced by a later insertion, and a
 * point a cut passes over (the triangles round it re-made without it), are flagged removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valtaZo.AsBuiltNet
{
    internal class AsBuiltMesh
    {
        class Vertex { public double X, Y, Z; public bool Removed; public int Triangle; }
        class Triangle { public int[] V; public bool Removed; }

        const int Frame = 4;
        readonly double _xmin, _ymin, _xmax, _ymax;
        readonly List<Vertex> _v = new List<Vertex>();
        readonly List<Triangle> _t = new List<Triangle>();
        // The triangles with no frame corner, in the order they were made.
        readonly List<int> _shown = new List<int>();
        // Directed edge a->b of each live triangle (vertices counter-clockwise) to that triangle.
        readonly Dictionary<(int, int), int> _edge = new Dictionary<(int, int), int>();
        // Every place a point was ever put.
        readonly HashSet<(double, double)> _at = new HashSet<(double, double)>();
        readonly Random _random = new Random(1);

        public AsBuiltMesh(double xmin, double ymin, double xmax, double ymax)
        {
            _xmin = xmin; _ymin = ymin; _xmax = xmax; _ymax = ymax;
            double m = 1000 * Math.Max(xmax - xmin, ymax - ymin) + 1;
            NewVertex(xmin - m, ymin - m, 0); NewVertex(xmax + m, ymin - m, 0);
            NewVertex(xmax + m, ymax + m, 0); NewVertex(xmin - m, ymax + m, 0);
            NewTriangle(0, 1, 2); NewTriangle(0, 2, 3);
        }

        public int NumberOfPoints => _v.Count - Frame;

        public int NumberOfTriangles => _shown.Count;

        public void GetPoint(int index, out double x, out double y, out double z, out bool removed)
        {
            var v = _v[index + Frame];
            x = v.X; y = v.Y; z = v.Z; removed = v.Removed;
        }

        // maxEdgeLength is the triangle's longest edge in plan.
        public void GetTriangle(int index, out int i0, out int i1, out int i2, out double maxEdgeLength, out bool removed)
        {
            var t = _t[_shown[index]];
            i0 = t.V[0] - Frame; i1 = t.V[1] - Frame; i2 = t.V[2] - Frame;
            maxEdgeLength = 0;
            for (int k = 0; k < 3; k++)
            {
                Vertex a = _v[t.V[k]], b = _v[t.V[(k + 1) % 3]];
                maxEdgeLength = Math.Max(maxEdgeLength, Math.Sqrt((b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y)));
            }
            removed = t.Removed;
        }

        // A point outside the bounds is left out; one on a point already in the surface gives it its height.
        public void AddPoint(double x, double y, double z)
        {
            if (!(x >= _xmin && x <= _xmax && y >= _ymin && y <= _ymax))
                return;
            int t = Locate(x, y);
            foreach (int k in _t[t].V)
                if (_v[k].X == x && _v[k].Y == y) { _v[k].Z = z; return; }
            int p = NewVertex(x, y, z);
            // The cavity: the triangles whose circumcircle holds the point, grown from the one it lies in.
            var cavity = new List<int> { t };
            var inCavity = new HashSet<int> { t };
            for (int c = 0; c < cavity.Count; c++)
            {
                var V = _t[cavity[c]].V;
                for (int k = 0; k < 3; k++)
                    if (_edge.TryGetValue(Key(V[(k + 1) % 3], V[k]), out int n) && !inCavity.Contains(n) && InCircle(_t[n].V[0], _t[n].V[1], _t[n].V[2], p))
                    {
                        inCavity.Add(n);
                        cavity.Add(n);
                    }
            }
            var rim = new List<int>();
            foreach (int c in cavity)
            {
                var V = _t[c].V;
                for (int k = 0; k < 3; k++)
                    if (!(_edge.TryGetValue(Key(V[(k + 1) % 3], V[k]), out int n) && inCavity.Contains(n)))
                    {
                        rim.Add(V[k]);
                        rim.Add(V[(k + 1) % 3]);
                    }
            }
            cavity.ForEach(Kill);
            for (int i = 0; i < rim.Count; i += 2)
                NewTriangle(rim[i], rim[i + 1], p);
        }

        // The blade swept the strip previousLeft, previousRight, right, left: the points under it
        // are removed, then its edges are put into the surface (the previous one only if it never was).
        public void AddCut(double plx, double ply, double plz, double prx, double pry, double prz, double lx, double ly, double lz, double rx, double ry, double rz)
        {
            var q = new[] { plx, ply, prx, pry, rx, ry, lx, ly };
            double x0 = Math.Min(Math.Min(plx, prx), Math.Min(lx, rx)), x1 = Math.Max(Math.Max(plx, prx), Math.Max(lx, rx));
            double y0 = Math.Min(Math.Min(ply, pry), Math.Min(ly, ry)), y1 = Math.Max(Math.Max(ply, pry), Math.Max(ly, ry));
            // The triangles that reach into the strip's box, found from the one at its first corner.
            var found = new List<int> { Locate(plx, ply) };
            var seen = new HashSet<int>(found);
            var under = new HashSet<int>();
            for (int c = 0; c < found.Count; c++)
            {
                var V = _t[found[c]].V;
                for (int k = 0; k < 3; k++)
                {
                    var v = _v[V[k]];
                    if (V[k] >= Frame && !(v.X == plx && v.Y == ply) && !(v.X == prx && v.Y == pry) && Inside(q, v.X, v.Y))
                        under.Add(V[k]);
                    if (_edge.TryGetValue(Key(V[(k + 1) % 3], V[k]), out int n) && seen.Add(n) && _t[n].V.Any(i => _v[i].X >= x0) && _t[n].V.Any(i => _v[i].X <= x1)
                        && _t[n].V.Any(i => _v[i].Y >= y0) && _t[n].V.Any(i => _v[i].Y <= y1))
                        found.Add(n);
                }
            }
            foreach (int v in under)
                Remove(v);
            if (!_at.Contains((plx, ply))) AddPoint(plx, ply, plz);
            if (!_at.Contains((prx, pry))) AddPoint(prx, pry, prz);
            AddPoint(lx, ly, lz);
            AddPoint(rx, ry, rz);
        }

        // Takes point v out of the surface and fills the hole its triangles leave, one Delaunay ear at a time.
        void Remove(int v)
        {
            var ring = new List<int>();
            var star = new List<int>();
            int first = Next(_v[v].Triangle, v), a = first;
            do
            {
                int t = _edge[Key(v, a)];
                star.Add(t);
                ring.Add(a);
                a = Next(t, a);
            } while (a != first);
            star.ForEach(Kill);
            _v[v].Removed = true;
            while (ring.Count > 3)
            {
                int n = ring.Count, ear = -1, convex = -1;
                for (int i = 0; i < n && ear < 0; i++)
                {
                    int p = ring[(i + n - 1) % n], b = ring[i], c = ring[(i + 1) % n];
                    if (Orient(p, b, _v[c].X, _v[c].Y) <= 0)
                        continue;
                    if (convex < 0)
                        convex = i;
                    bool empty = true;
                    for (int j = 0; j < n && empty; j++)
                        empty = ring[j] == p || ring[j] == b || ring[j] == c || !InCircle(p, b, c, ring[j]);
                    if (empty)
                        ear = i;
                }
                if (ear < 0)
                    ear = Math.Max(convex, 0);
                NewTriangle(ring[(ear + n - 1) % n], ring[ear], ring[(ear + 1) % n]);
                ring.RemoveAt(ear);
            }
            NewTriangle(ring[0], ring[1], ring[2]);
        }

        // Walks from the newest triangle (always live) to one holding (x, y), trying its edges in random order.
        int Locate(double x, double y)
        {
            int t = _t.Count - 1;
            for (bool moved = true; moved;)
            {
                moved = false;
                var V = _t[t].V;
                for (int i = 0, k0 = _random.Next(3); i < 3 && !moved; i++)
                {
                    int k = (k0 + i) % 3;
                    if (Orient(V[k], V[(k + 1) % 3], x, y) < 0 && _edge.TryGetValue(Key(V[(k + 1) % 3], V[k]), out int n))
                    {
                        t = n;
                        moved = true;
                    }
                }
            }
            return t;
        }

        int NewVertex(double x, double y, double z)
        {
            _v.Add(new Vertex { X = x, Y = y, Z = z });
            _at.Add((x, y));
            return _v.Count - 1;
        }

        void NewTriangle(int a, int b, int c)
        {
            int t = _t.Count;
            _t.Add(new Triangle { V = new[] { a, b, c } });
            _edge[Key(a, b)] = t; _edge[Key(b, c)] = t; _edge[Key(c, a)] = t;
            _v[a].Triangle = _v[b].Triangle = _v[c].Triangle = t;
            if (a >= Frame && b >= Frame && c >= Frame)
                _shown.Add(t);
        }

        void Kill(int t)
        {
            var V = _t[t].V;
            _t[t].Removed = true;
            for (int k = 0; k < 3; k++)
                _edge.Remove(Key(V[k], V[(k + 1) % 3]));
        }

        // The vertex after v in triangle t.
        int Next(int t, int v)
        {
            var V = _t[t].V;
            return V[(Array.IndexOf(V, v) + 1) % 3];
        }

        static (int, int) Key(int a, int b) => (a, b);

        // Positive when (x, y) lies left of a->b.
        double Orient(int a, int b, double x, double y)
        {
            Vertex p = _v[a], q = _v[b];
            return (q.X - p.X) * (y - p.Y) - (q.Y - p.Y) * (x - p.X);
        }

        // Whether d lies inside the circle through the counter-clockwise a, b, c.
        bool InCircle(int a, int b, int c, int d)
        {
            Vertex p = _v[d];
            double ax = _v[a].X - p.X, ay = _v[a].Y - p.Y, bx = _v[b].X - p.X, by = _v[b].Y - p.Y, cx = _v[c].X - p.X, cy = _v[c].Y - p.Y;
            return (ax * ax + ay * ay) * (bx * cy - cx * by) + (bx * bx + by * by) * (cx * ay - ax * cy) + (cx * cx + cy * cy) * (ax * by - bx * ay) > 0;
        }

        // Winding-number test of (x, y) against the polygon q (x, y pairs).
        static bool Inside(double[] q, double x, double y)
        {
            int wn = 0;
            for (int i = 0; i < q.Length; i += 2)
            {
                double x1 = q[i], y1 = q[i + 1], x2 = q[(i + 2) % q.Length], y2 = q[(i + 3) % q.Length];
                double side = (x2 - x1) * (y - y1) - (x - x1) * (y2 - y1);
                if (y1 <= y) { if (y2 > y && side > 0) wn++; }
                else if (y2 <= y && side < 0) wn--;
            }
            return wn != 0;
        }
    }
}
