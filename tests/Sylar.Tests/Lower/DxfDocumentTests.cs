using System.IO;
using System.Linq;
using netDxf;
using Xunit;

namespace Sylar.Tests.Lower
{
    public class DxfDocumentTests
    {
        static DxfDocument Load(params string[] pairs)
        {
            string path = Path.GetTempFileName();
            File.WriteAllLines(path, pairs);
            try { return DxfDocument.Load(path); }
            finally { File.Delete(path); }
        }

        [Fact]
        public void ReadsALineAnArcAndAPolylineWithTheirLayer()
        {
            var dxf = Load(
                "0", "SECTION", "2", "TABLES", "0", "TABLE", "2", "LAYER", "0", "LAYER", "2", "Roads", "70", "0", "62", "-1", "0", "ENDTAB", "0", "ENDSEC",
                "0", "SECTION", "2", "ENTITIES",
                "0", "LINE", "8", "Roads", "10", "1.5", "20", "2", "30", "0", "11", "4", "21", "6", "31", "0",
                "0", "ARC", "8", "0", "62", "3", "10", "0", "20", "0", "30", "0", "40", "2.5", "50", "90", "51", "180",
                "0", "LWPOLYLINE", "8", "Roads", "90", "3", "70", "1", "10", "0", "20", "0", "10", "5", "20", "0", "10", "5", "20", "5",
                "0", "ENDSEC", "0", "EOF");

            var line = dxf.Lines.Single();
            Assert.Equal(new[] { 1.5, 2, 4, 6 }, new[] { line.StartPoint.X, line.StartPoint.Y, line.EndPoint.X, line.EndPoint.Y });
            Assert.False(line.Layer.IsVisible);
            Assert.Equal(1, line.Layer.Color.Index);
            var arc = dxf.Arcs.Single();
            Assert.Equal(new[] { 2.5, 90, 180 }, new[] { arc.Radius, arc.StartAngle, arc.EndAngle });
            Assert.Equal(System.Drawing.Color.FromArgb(0, 255, 0), arc.Color.ToColor());
            var polyline = dxf.LwPolylines.Single();
            Assert.True(polyline.IsClosed);
            Assert.Equal(new[] { 0.0, 5, 5 }, polyline.Vertexes.Select(v => v.Position.X));
            Assert.Same(line.Layer, polyline.Layer);
        }

        [Fact]
        public void ReadsAnInsertOfItsBlockAndAPolylineOfVertexRecords()
        {
            var dxf = Load(
                "0", "SECTION", "2", "BLOCKS", "0", "BLOCK", "8", "0", "2", "Mark", "70", "0",
                "0", "CIRCLE", "8", "0", "10", "0", "20", "0", "30", "0", "40", "1", "0", "ENDBLK", "0", "ENDSEC",
                "0", "SECTION", "2", "ENTITIES",
                "0", "INSERT", "8", "0", "2", "Mark", "10", "3", "20", "4", "30", "0", "41", "2",
                "0", "POLYLINE", "8", "0", "66", "1", "70", "8",
                "0", "VERTEX", "8", "0", "10", "1", "20", "2", "30", "3", "70", "32",
                "0", "VERTEX", "8", "0", "10", "4", "20", "5", "30", "6", "70", "32",
                "0", "SEQEND", "8", "0",
                "0", "ENDSEC", "0", "EOF");

            var insert = dxf.Inserts.Single();
            Assert.Equal(1, ((netDxf.Entities.Circle)insert.Block.Entities.Single()).Radius);
            Assert.Equal(new[] { 3.0, 4, 2, 1 }, new[] { insert.Position.X, insert.Position.Y, insert.Scale.X, insert.Scale.Y });
            Assert.Empty(dxf.Circles);
            Assert.Equal(new[] { 3.0, 6 }, dxf.Polylines.Single().Vertexes.Select(v => v.Position.Z));
        }
    }
}
