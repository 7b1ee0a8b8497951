/*
 * Renders a netDxf document into a WPF DrawingContext, scaling the drawing's extents onto a target
 * rectangle. DrawDxfDocument pushes one document-wide transform that also flips the Y axis, then
 * hands each entity group to a per-type draw method. DrawInserts reuses the same methods for a
 * block's entities, inside the insert's placement transforms. All draw methods share the
 * DrawingContext's transform stack and one DxfDrawerContext that supplies pens and brushes, so
 * each method pops exactly what it pushes. Entities on invisible layers are skipped before
 * anything is pushed.
 */
using netDxf;
using netDxf.Blocks;
using netDxf.Entities;
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using Point = System.Windows.Point;
using TextAlignment = netDxf.Entities.TextAlignment;

namespace valtaZo.Sylar.Modules.Dxf
{
    public class DxfDrawer
    {
        /// <summary>
        /// Pen width used when an arc, circle, ellipse or line has zero Thickness, and the width
        /// for every lightweight polyline, polyline and multiline.
        /// </summary>
        public float DefaultLineThickness { get; set; }
        /// <summary>
        /// Radius for point entities whose Thickness is zero; otherwise the point's Thickness is
        /// used as the radius.
        /// </summary>
        public float DefaultPointRadius { get; set; }

        /// <summary>
        /// Turns an extrusion normal into a 2D WPF transform. The top-left 2x2 of the
        /// arbitrary-axis matrix is passed transposed because WPF multiplies row vectors, so the
        /// result matches multiplying column vectors by the netDxf matrix. Z components are dropped
        /// and origin becomes the offset. For the default normal (0,0,1) the axes are the identity
        /// and only the translation remains.
        /// </summary>
        private MatrixTransform CalculateOCS(Vector3 N, Vector3 origin)
        {
            var mat = MathHelper.ArbitraryAxis(N);
            var transform = new MatrixTransform(mat.M11, mat.M21, mat.M12, mat.M22, origin.X, origin.Y);
            transform.Freeze();
            return transform;
        }

        /// <summary>
        /// Same axes with no translation, for entities whose coordinates are drawn as given within
        /// the OCS plane.
        /// </summary>
        private MatrixTransform CalculateOCS(Vector3 N)
        {
            var mat = MathHelper.ArbitraryAxis(N);
            var transform = new MatrixTransform(mat.M11, mat.M21, mat.M12, mat.M22, 0, 0);
            transform.Freeze();
            return transform;
        }

        private void DrawArcs(System.Collections.Generic.IEnumerable<Arc> arcs, DxfDrawerContext ddc, DrawingContext dc)
        {
            foreach (var arc in arcs)
            {
                if (!arc.Layer.IsVisible)
                    continue;

                // A zero thickness falls back to the default pen width.
                double thickness = arc.Thickness == 0 ? DefaultLineThickness : arc.Thickness;

                // Drawing relative to the center lets the arc points below be plain offsets of
                // radius length from (0,0).
                dc.PushTransform(CalculateOCS(arc.Normal, arc.Center));

                // A sweep of 360 degrees, within the netDxf zero tolerance, is drawn as a full
                // ellipse because an ArcSegment whose start and end points coincide would collapse
                // to nothing.
                if (MathHelper.IsZero(arc.EndAngle - arc.StartAngle - 360.0))
                {
                    dc.DrawEllipse(
                        null,
                        ddc.GetPen(arc, thickness),
                        new Point(),
                        arc.Radius,
                        arc.Radius);
                }
                else
                {
                    var geo = new PathGeometry();
                    PathFigure fig = new PathFigure();
                    // Angles are in degrees and converted to radians; for radius 2 and StartAngle
                    // 90 the start point is (0, 2).
                    fig.StartPoint = new Point(
                        Math.Cos(Math.PI / 180.0 * arc.StartAngle) * arc.Radius,
                        Math.Sin(Math.PI / 180.0 * arc.StartAngle) * arc.Radius);

                    var arcSeg = new ArcSegment();
                    arcSeg.Point = new Point(
                        Math.Cos(Math.PI / 180.0 * arc.EndAngle) * arc.Radius,
                        Math.Sin(Math.PI / 180.0 * arc.EndAngle) * arc.Radius);
                    // Normalises the sweep into 0..360 to pick between the two possible arcs:
                    // start 350, end 10 gives (10-350+360)%360 = 20, a small arc; start 0, end 270
                    // gives 270, a large arc.
                    arcSeg.IsLargeArc = (arc.EndAngle - arc.StartAngle + 360.0) % 360.0 > 180.0;
                    // Clockwise is the direction of increasing angle in WPF's Y-down space; under
                    // the document transform's Y flip it shows as counterclockwise, matching DXF's
                    // counterclockwise arc angles.
                    arcSeg.SweepDirection = SweepDirection.Clockwise;
                    arcSeg.Size = new Size(arc.Radius, arc.Radius);

                    fig.Segments.Add(arcSeg);
                    geo.Figures.Add(fig);
                    geo.Freeze();

                    dc.DrawGeometry(
                        null,
                        ddc.GetPen(arc, thickness),
                        geo);
                }

                // Balances the single PushTransform for this arc.
                dc.Pop();
            }
        }

        private void DrawCircles(System.Collections.Generic.IEnumerable<Circle> circles, DxfDrawerContext ddc, DrawingContext dc)
        {
            foreach (var circle in circles)
            {
                if (!circle.Layer.IsVisible)
                    continue;

                double thickness = circle.Thickness == 0 ? DefaultLineThickness : circle.Thickness;

                // Same center-based transform as arcs, so the circle is drawn at (0,0).
                dc.PushTransform(CalculateOCS(circle.Normal, circle.Center));
                dc.DrawEllipse(
                    null,
                    ddc.GetPen(circle, thickness),
                    new Point(),
                    circle.Radius,
                    circle.Radius);
                dc.Pop();
            }
        }

        private void DrawEllipses(System.Collections.Generic.IEnumerable<Ellipse> ellipses, DxfDrawerContext ddc, DrawingContext dc)
        {
            foreach (var ellipse in ellipses)
            {
                if (!ellipse.Layer.IsVisible)
                    continue;

                double thickness = ellipse.Thickness == 0 ? DefaultLineThickness : ellipse.Thickness;

                // The axis lengths are halved into radii for DrawEllipse and ArcSegment.
                var majorAxis = ellipse.MajorAxis / 2.0;
                var minorAxis = ellipse.MinorAxis / 2.0;

                dc.PushTransform(CalculateOCS(ellipse.Normal, ellipse.Center));
                // Pushed after the OCS transform, so it applies first: the ellipse is rotated
                // about its center by Rotation degrees and then placed at Center.
                dc.PushTransform(new RotateTransform(ellipse.Rotation));

                if (MathHelper.IsZero(ellipse.EndAngle - ellipse.StartAngle - 360.0))
                {
                    dc.DrawEllipse(
                        null,
                        ddc.GetPen(ellipse, thickness),
                        new Point(),
                        majorAxis,
                        minorAxis);
                }
                else
                {
                    var geo = new PathGeometry();
                    PathFigure fig = new PathFigure();
                    // StartAngle is used as a parametric angle, scaling cos by the major radius
                    // and sin by the minor one; for radii 4 and 2 and angle 90 this is (0, 2).
                    fig.StartPoint = new Point(
                        Math.Cos(Math.PI / 180.0 * ellipse.StartAngle) * majorAxis,
                        Math.Sin(Math.PI / 180.0 * ellipse.StartAngle) * minorAxis);

                    var arcSeg = new ArcSegment();
                    arcSeg.Point = new Point(
                        Math.Cos(Math.PI / 180.0 * ellipse.EndAngle) * majorAxis,
                        Math.Sin(Math.PI / 180.0 * ellipse.EndAngle) * minorAxis);
                    // Same large-arc test as in DrawArcs.
                    arcSeg.IsLargeArc = (ellipse.EndAngle - ellipse.StartAngle + 360.0) % 360.0 > 180.0;
                    arcSeg.SweepDirection = SweepDirection.Clockwise;
                    arcSeg.Size = new Size(majorAxis, minorAxis);

                    fig.Segments.Add(arcSeg);
                    geo.Figures.Add(fig);
                    geo.Freeze();

                    dc.DrawGeometry(
                        null,
                        ddc.GetPen(ellipse, thickness),
                        geo);
                }

                // Two pops for the OCS and rotation pushes.
                dc.Pop();
                dc.Pop();
            }
        }

        private void DrawFaces3d(System.Collections.Generic.IEnumerable<Face3d> entities, DxfDrawerContext ddc, DrawingContext dc)
        {
            foreach (var face in entities)
            {
                if (!face.Layer.IsVisible)
                    continue;

                // Only X and Y of the four corners are read; the face is projected onto the XY
                // plane with no OCS transform pushed.
                var geo = new PathGeometry();
                PathFigure fig = new PathFigure();
                fig.StartPoint = new Point(face.FirstVertex.X, face.FirstVertex.Y);
                // Edges are unstroked and the pen is null, so the face appears only as a filled
                // quadrilateral in the brush from ddc.
                fig.Segments.Add(new LineSegment(new Point(face.SecondVertex.X, face.SecondVertex.Y), false));
                fig.Segments.Add(new LineSegment(new Point(face.ThirdVertex.X, face.ThirdVertex.Y), false));
                fig.Segments.Add(new LineSegment(new Point(face.FourthVertex.X, face.FourthVertex.Y), false));
                fig.IsClosed = true;
                fig.IsFilled = true;
                geo.Figures.Add(fig);
                geo.Freeze();

                dc.DrawGeometry(
                    ddc.GetBrush(face),
                    null,
                    geo);
            }
        }

        private void DrawInserts(System.Collections.Generic.IEnumerable<Insert> inserts, DxfDrawerContext ddc, DrawingContext dc)
        {
            foreach (var insert in inserts)
            {
                if (!insert.Layer.IsVisible)
                    continue;

                var block = insert.Block;

                // Exposes the block and insert through ddc while the block's entities are drawn;
                // both are reset to null afterwards so later entities see no current block.
                ddc.CurrentBlock = block;
                ddc.CurrentInsert = insert;

                // Transforms apply in reverse of pushing: a block point is shifted by -Origin,
                // scaled, rotated, then placed at Position. Origin (1,1), point (3,1), scale 2,
                // rotation 90, Position (10,0) give (2,0), (4,0), (0,4), (10,4).
                dc.PushTransform(CalculateOCS(insert.Normal, insert.Position));
                dc.PushTransform(new RotateTransform(insert.Rotation));
                dc.PushTransform(new ScaleTransform(insert.Scale.X, insert.Scale.Y));
                dc.PushTransform(new TranslateTransform(-block.Origin.X, -block.Origin.Y));

                // Block entities go through the same draw methods, so layer checks and width
                // defaults still apply, with coordinates in block space.
                DrawArcs(block.Entities.OfType<Arc>(), ddc, dc);
                DrawCircles(block.Entities.OfType<Circle>(), ddc, dc);
                DrawEllipses(block.Entities.OfType<Ellipse>(), ddc, dc);
                DrawFaces3d(block.Entities.OfType<Face3d>(), ddc, dc);
                DrawLines(block.Entities.OfType<Line>(), ddc, dc);
                DrawPoints(block.Entities.OfType<netDxf.Entities.Point>(), ddc, dc);
                DrawLwPolylines(block.Entities.OfType<LwPolyline>(), ddc, dc);
                DrawPolylines(block.Entities.OfType<Polyline>(), ddc, dc);
                DrawMLines(block.Entities.OfType<MLine>(), ddc, dc);
                DrawTexts(block.Entities.OfType<Text>(), ddc, dc);

                // Four pops, one per push above, restore the stack before the next insert.
                dc.Pop();
                dc.Pop();
                dc.Pop();
                dc.Pop();

                ddc.CurrentInsert = null;
                ddc.CurrentBlock = null;
            }
        }

        private void DrawLines(System.Collections.Generic.IEnumerable<Line> lines, DxfDrawerContext ddc, DrawingContext dc)
        {
            foreach (var line in lines)
            {
                if (!line.Layer.IsVisible)
                    continue;

                double thickness = line.Thickness == 0 ? DefaultLineThickness : line.Thickness;

                // No origin is pushed because the start and end points are drawn as given; only
                // the normal's axes are applied.
                dc.PushTransform(CalculateOCS(line.Normal));
                dc.DrawLine(
                    ddc.GetPen(line, thickness),
                    new Point(line.StartPoint.X, line.StartPoint.Y),
                    new Point(line.EndPoint.X, line.EndPoint.Y));
                dc.Pop();
            }
        }

        private void DrawPoints(System.Collections.Generic.IEnumerable<netDxf.Entities.Point> points, DxfDrawerContext ddc, DrawingContext dc)
        {
            foreach (var point in points)
            {
                if (!point.Layer.IsVisible)
                    continue;

                // Thickness serves as the point's radius, falling back to DefaultPointRadius.
                double thickness = point.Thickness == 0 ? DefaultPointRadius : point.Thickness;

                dc.PushTransform(CalculateOCS(point.Normal, point.Position));
                // A filled dot with no outline, centered on Position by the pushed transform.
                dc.DrawEllipse(
                    ddc.GetBrush(point),
                    null,
                    new Point(),
                    thickness,
                    thickness);
                dc.Pop();
            }
        }

        private void DrawLwPolylines(System.Collections.Generic.IEnumerable<LwPolyline> polylines, DxfDrawerContext ddc, DrawingContext dc)
        {
            foreach (var polyline in polylines)
            {
                if (!polyline.Layer.IsVisible)
                    continue;

                // Entity thickness is not read; every lightweight polyline uses the default width.
                float thickness = DefaultLineThickness;

                Pen pen = ddc.GetPen(polyline, thickness);

                dc.PushTransform(CalculateOCS(polyline.Normal));

                var geo = new StreamGeometry();
                geo.FillRule = FillRule.EvenOdd;

                using (StreamGeometryContext ctx = geo.Open())
                {
                    // The first vertex is read without a count check, so the polyline needs at
                    // least one vertex. The figure is unfilled and closes back to the first vertex
                    // only when IsClosed is set.
                    ctx.BeginFigure(new Point(polyline.Vertexes[0].Position.X, polyline.Vertexes[0].Position.Y), false, polyline.IsClosed);
                    
                    // Straight segments join consecutive vertex positions; a single vertex yields
                    // a figure with no segments.
                    for (int i = 1; i < polyline.Vertexes.Count; i++)
                    {
                        Point pt = new Point(polyline.Vertexes[i].Position.X, polyline.Vertexes[i].Position.Y);
                        ctx.LineTo(pt, true, true);
                    }
                }

                geo.Freeze();
                
                dc.DrawGeometry(null, pen, geo);

                dc.Pop();
            }
        }

        private void DrawPolylines(System.Collections.Generic.IEnumerable<Polyline> polylines, DxfDrawerContext ddc, DrawingContext dc)
        {
            foreach (var polyline in polylines)
            {
                if (!polyline.Layer.IsVisible)
                    continue;

                float thickness = DefaultLineThickness;

                Pen pen = ddc.GetPen(polyline, thickness);

                dc.PushTransform(CalculateOCS(polyline.Normal));

                var geo = new StreamGeometry();
                geo.FillRule = FillRule.EvenOdd;

                using (StreamGeometryContext ctx = geo.Open())
                {
                    // Same figure construction as DrawLwPolylines, reading each vertex's Position.
                    ctx.BeginFigure(new Point(polyline.Vertexes[0].Position.X, polyline.Vertexes[0].Position.Y), false, polyline.IsClosed);

                    for (int i = 1; i < polyline.Vertexes.Count; i++)
                    {
                        Point pt = new Point(polyline.Vertexes[i].Position.X, polyline.Vertexes[i].Position.Y);
                        ctx.LineTo(pt, true, true);
                    }
                }

                geo.Freeze();

                dc.DrawGeometry(null, pen, geo);

                dc.Pop();
            }
        }

        /// <summary>
        /// Multilines are drawn as one stroked path through the vertex locations, with no OCS
        /// transform pushed and so nothing popped.
        /// </summary>
        private void DrawMLines(System.Collections.Generic.IEnumerable<MLine> mlines, DxfDrawerContext ddc, DrawingContext dc)
        {
            foreach (var mline in mlines)
            {
                if (!mline.Layer.IsVisible)
                    continue;

                float thickness = DefaultLineThickness;
                Pen pen = ddc.GetPen(mline, thickness);
                
                var geo = new StreamGeometry();
                geo.FillRule = FillRule.EvenOdd;

                using (StreamGeometryContext ctx = geo.Open())
                {
                    // Needs at least one vertex, as with the polylines.
                    ctx.BeginFigure(new Point(mline.Vertexes[0].Location.X, mline.Vertexes[0].Location.Y), false, mline.IsClosed);

                    for (int i = 1; i < mline.Vertexes.Count; i++)
                    {
                        Point pt = new Point(mline.Vertexes[i].Location.X, mline.Vertexes[i].Location.Y);
                        ctx.LineTo(pt, true, true);
                    }
                }

                geo.Freeze();

                dc.DrawGeometry(null, pen, geo);
            }
        }

        private void DrawTexts(System.Collections.Generic.IEnumerable<Text> texts, DxfDrawerContext ddc, DrawingContext dc)
        {
            foreach (var text in texts)
            {
                if (!text.Layer.IsVisible)
                    continue;

                // Puts the text origin at Position, then rotates by Rotation degrees about it.
                dc.PushTransform(CalculateOCS(text.Normal, text.Position));
                dc.PushTransform(new RotateTransform(text.Rotation));
                // Undoes the document transform's Y flip so glyphs are upright; in this space
                // positive Y runs down the text.
                dc.PushTransform(new ScaleTransform(1, -1));
                
                // Height is passed as the em size, with a fixed Verdana typeface and the current
                // thread's culture.
                var formattedText = new FormattedText(
                    text.Value,
                    Thread.CurrentThread.CurrentCulture,
                    FlowDirection.LeftToRight,
                    new Typeface("Verdana"),
                    text.Height,
                    ddc.GetBrush(text));

                // The default puts the baseline on the insertion point, which covers BaselineLeft
                // and every alignment not listed in the switch.
                double x = 0, y = -formattedText.Baseline;

                // x shifts the text left by none, half or all of its width; y puts the top (0),
                // middle (-Height/2), bottom (-Height) or baseline at the insertion point. A text
                // 40 wide with MiddleCenter is drawn from (-20, -Height/2).
                switch (text.Alignment)
                {
                    case TextAlignment.TopCenter:
                        x = -formattedText.Width / 2;
                        y = 0;
                        break;
                    case TextAlignment.TopLeft:
                        y = 0;
                        break;
                    case TextAlignment.TopRight:
                        x = -formattedText.Width;
                        y = 0;
                        break;

                    case TextAlignment.BottomCenter:
                        x = -formattedText.Width / 2;
                        y = -formattedText.Height;
                        break;
                    case TextAlignment.BottomLeft:
                        y = -formattedText.Height;
                        break;
                    case TextAlignment.BottomRight:
                        x = -formattedText.Width;
                        y = -formattedText.Height;
                        break;

                    case TextAlignment.MiddleCenter:
                        x = -formattedText.Width / 2;
                        y = -formattedText.Height / 2;
                        break;
                    case TextAlignment.MiddleLeft:
                        y = -formattedText.Height / 2;
                        break;
                    case TextAlignment.MiddleRight:
                        x = -formattedText.Width;
                        y = -formattedText.Height / 2;
                        break;

                    case TextAlignment.BaselineCenter:
                        x = -formattedText.Width / 2;
                        break;
                    case TextAlignment.BaselineRight:
                        x = -formattedText.Width;
                        break;
                }

                // Three pops balance the OCS, rotation and flip pushes.
                dc.DrawText(formattedText, new Point(x, y));
                dc.Pop();
                dc.Pop();
                dc.Pop();
            }
        }

        /// <summary>
        /// Fits the whole drawing into extents and paints each top-level entity group handled
        /// below.
        /// </summary>
        public void DrawDxfDocument(DxfDocument dxf, DrawingContext dc, Rect extents)
        {
            Rect allExtents = new Rect();
            // allExtents is passed by ref for DxfUtils to fill with the drawing's bounds in DXF
            // coordinates.
            DxfUtils.DeduceDrawingExtents(dxf, ref allExtents);

            // X and Y are scaled independently, so the aspect ratio follows the target rectangle;
            // a zero width or height keeps a scale of 1.
            var xscale = allExtents.Width > 0 ? extents.Width / allExtents.Width : 1.0;
            var yscale = allExtents.Height > 0 ? extents.Height / allExtents.Height : 1.0;
                        
            //            
            // L = xscale * X + xoffset
            // T =-yscale * Y + yoffset
            //
            var transform = new MatrixTransform(xscale, 0, 0, -yscale, extents.X - allExtents.X * xscale, extents.Y + allExtents.Y * yscale);
            // In the matrix above, allExtents X 100, width 50 and extents X 0, width 500 give
            // xscale 10 and xoffset -1000, so X 100 maps to 0 and X 150 to 500; the negative
            // yscale turns DXF's upward Y into WPF's downward Y.
            transform.Freeze();

            dc.PushTransform(transform);

            // One context is shared by every entity group and insert in this call.
            var ddc = new DxfDrawerContext();

            // Groups are painted in this fixed order, so later groups cover earlier ones where
            // they overlap; texts come last and sit on top.
            DrawArcs(dxf.Arcs, ddc, dc);
            DrawCircles(dxf.Circles, ddc, dc);
            DrawEllipses(dxf.Ellipses, ddc, dc);
            DrawFaces3d(dxf.Faces3d, ddc, dc);
            DrawInserts(dxf.Inserts, ddc, dc);
            DrawLines(dxf.Lines, ddc, dc);
            DrawPoints(dxf.Points, ddc, dc);
            DrawLwPolylines(dxf.LwPolylines, ddc, dc);
            DrawPolylines(dxf.Polylines, ddc, dc);
            DrawMLines(dxf.MLines, ddc, dc);
            DrawTexts(dxf.Texts, ddc, dc);

            // Pops the document transform, leaving the caller's stack as it was.
            dc.Pop();
        }
    }
}
