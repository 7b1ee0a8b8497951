/*
 * Tests for the AsBuilt surface mesh, which takes points inside fixed bounds, triangulates them,
 * and lets a cut remove points and add its own. The Live helper walks every triangle, skips those
 * flagged removed and sums their plan area. Each test can then check how many triangles remain and
 * that together they still cover the whole 10 × 10 bounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valtaZo.AsBuiltNet;
using Xunit;

namespace Sylar.Tests.Lower
{
    public class AsBuiltTests
    {
        // The triangles not flagged removed, as point index triples, and the plan area they cover.
        static List<int[]> Live(AsBuilt mesh, out double area)
        {
            var live = new List<int[]>();
            area = 0;
            for (int i = 0; i < mesh.NumberOfTriangles; i++)
            {
                mesh.GetTriangle(i, out int a, out int b, out int c, out double maxEdge, out bool removed);
                if (removed) continue;
                live.Add(new[] { a, b, c });
                var p = new[] { a, b, c }.Select(k => { mesh.GetPoint(k, out double x, out double y, out double z, out bool r); return new[] { x, y }; }).ToArray();
                // Half the cross product of two edges is a signed area, positive for
                // counter-clockwise order, so the sum only equals the covered area when the live
                // triangles wind counter-clockwise.
                area += ((p[1][0] - p[0][0]) * (p[2][1] - p[0][1]) - (p[2][0] - p[0][0]) * (p[1][1] - p[0][1])) / 2;
            }
            return live;
        }

        [Fact]
        public void MeshesThePointsWithinTheBounds()
        {
            var mesh = new AsBuilt(0, 0, 10, 10);
            // (20,5) lies outside the 0..10 bounds and is dropped, which is why only five points
            // are counted.
            foreach (var p in new[] { new[] { 0.0, 0 }, new[] { 10.0, 0 }, new[] { 10.0, 10 }, new[] { 0.0, 10 }, new[] { 5.0, 5 }, new[] { 20.0, 5 } })
                mesh.AddPoint(p[0], p[1], 1);
            // A second point at (5,5) sets the height of the existing point 4 to -2 instead of
            // adding a sixth point.
            mesh.AddPoint(5, 5, -2);

            var live = Live(mesh, out double area);
            mesh.GetPoint(4, out double x, out double y, out double z, out bool removed);
            Assert.Equal(5, mesh.NumberOfPoints);
            Assert.Equal(-2, z);
            // Four triangles, each using the centre point 4, cover the square's 100.
            Assert.Equal(4, live.Count);
            Assert.All(live, t => Assert.Contains(4, t));
            Assert.Equal(100, area, 6);
        }

        [Fact]
        public void ACutRemovesThePointsItPassesOverAndMeshesItsEdges()
        {
            var mesh = new AsBuilt(0, 0, 10, 10);
            foreach (var p in new[] { new[] { 0.0, 0 }, new[] { 10.0, 0 }, new[] { 10.0, 10 }, new[] { 0.0, 10 }, new[] { 5.0, 5 } })
                mesh.AddPoint(p[0], p[1], 1);

            // The twelve numbers are four x, y, z corners of the cut: (4,1), (6,1), (4,9) and
            // (6,9), all at height 0.
            mesh.AddCut(4, 1, 0, 6, 1, 0, 4, 9, 0, 6, 9, 0);

            var live = Live(mesh, out double area);
            mesh.GetPoint(4, out double x, out double y, out double z, out bool removed);
            // Point 4 at (5,5) lies inside the cut's footprint of x 4..6 by y 1..9, so it is
            // flagged removed; the count is the original 5 plus the cut's 4.
            Assert.True(removed);
            Assert.Equal(9, mesh.NumberOfPoints);
            // 8 points in the surface, 4 of them on its hull: 2 * 8 - 2 - 4 triangles.
            Assert.Equal(10, live.Count);
            Assert.All(live, t => Assert.DoesNotContain(4, t));
            Assert.Equal(100, area, 6);
        }
    }
}
