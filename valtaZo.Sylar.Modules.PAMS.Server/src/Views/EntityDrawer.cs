/*
 * Renders a polygon into a WPF DrawingContext as one closed, filled path whose points the map
 * turns into view positions. Any vertex that lies within the map's ground resolution of the last
 * kept vertex is skipped. The vertex overload reads each vertex's location in the map's spatial
 * reference system and passes the resulting points to the point overload.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    public class EntityDrawer
    {
        public static void DrawPolygon(List<Point> points, Brush brush, Pen borderPen, Map map, Double width, Double height, DrawingContext dc)
        {
            // An empty list draws nothing, while a single point still yields a figure with no
            // segments.
            if (points.Count == 0)
                return;

            Double minDist = map.GetGroundResolution();

            PathGeometry pathGeometry = new PathGeometry();
            PathFigure pathFigure = new PathFigure();
            Point p1 = points[0];
            pathFigure.StartPoint = map.GetViewPosition(p1);
            Point lastPoint = p1;
            for (Int32 i = 1; i < points.Count; i++)
            {
                Point p2 = points[i];
                Double d = Math.Sqrt((p2.X - lastPoint.X) * (p2.X - lastPoint.X) + (p2.Y - lastPoint.Y) * (p2.Y - lastPoint.Y));

                // Distance is measured from the last kept point, not the previous one. With a
                // resolution of 2 and points (0,0), (1,0), (3,0), the second point is skipped and
                // the third, 3 away from (0,0), is kept.
                if (d > minDist)
                {
                    Point p2view = map.GetViewPosition(p2);
                    pathFigure.Segments.Add(new LineSegment(p2view, true));
                    lastPoint = p2;
                }
            }

            pathFigure.IsClosed = true;
            pathFigure.IsFilled = true;
            pathGeometry.Figures.Add(pathFigure);

            dc.DrawGeometry(brush, borderPen, pathGeometry);
        }

        public static void DrawPolygon(Vertex[] vertices, Brush brush, Pen borderPen, Map map, Double width, Double height, DrawingContext dc)
        {
            List<Point> vpList = new List<Point>();
            foreach (var v in vertices)
            {
                var loc = v.GetLocation(map.Srs);
                vpList.Add(new Point(loc.X, loc.Y));
            }

            DrawPolygon(vpList, brush, borderPen, map, width, height, dc);
        }
    }
}
