/*
 * Draws each design file's project onto a map overlay, one DrawingVisual per file, and redraws a
 * file when its ShowOnMap or Project property changes. For each visible layer it reads polylines,
 * labels and points from the project. When the project uses localization, it converts their
 * coordinates into the map's spatial reference. It then skips anything outside the map's bounding
 * box and draws the rest with frozen pens and brushes, which static dictionaries cache per color.
 * Setting Model supplies the entity collection, and load and unload pass the region's map to the
 * view model. Selection brings a visual to the front and tints it with one shared highlight
 * effect.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using PelleTor;
using Localization = PelleTor.Localization;

namespace valtaZo.Sylar.Modules.MachineGuidance.Views
{
    /// <summary>
    /// Interaction logic for DesignFileMapOverlayView.xaml
    /// </summary>
    internal partial class DesignFileMapOverlayView : VisualMapOverlayBase<DesignFile>
    {
        /// <summary>
        /// Caching of frozen pens.
        /// </summary>
        private static Dictionary<uint, Pen> _pens = new Dictionary<uint, Pen>();

        /// <summary>
        /// Caching of frozen brushes.
        /// </summary>
        private static Dictionary<uint, Brush> _brushes = new Dictionary<uint, Brush>();

        /// <summary>
        /// Used only by ConvertToMapSrs to turn WGS84 degrees into coordinates in the map's spatial
        /// reference.
        /// </summary>
        readonly ICoordinateTransformService _coordinateTransformService;

        /// <summary>
        /// Font.
        /// </summary>
        static FontFamily _fontFamily = new FontFamily(new System.Uri("pack://application:,,,/valtaZo.Sylar.Modules.MachineGuidance;component/Views/DesignFileMapOverlay/ArialUnicode-Bold.ttf"), "3DMC");
        /// <summary>
        /// Typeface.
        /// </summary>
        static Typeface _typeface = new Typeface(_fontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);

        /// <summary>
        /// Plot effect applied to selected entities.
        /// </summary>
        OverwriteColorEffect _selectedEffect;

        /// <summary>
        /// Initializes a new instance of the <see cref="DesignFileMapOverlayView"/> class.
        /// </summary>
        public DesignFileMapOverlayView(ICoordinateTransformService coordinateTransformService)
        {
            _coordinateTransformService = coordinateTransformService;
            InitializeComponent();

            // The resource must be a SolidColorBrush, because only its Color is copied into the
            // effect. Any other type makes the cast return null, and the next statement then
            // throws.
            var highlight = this.FindResource(Infrastructure.ResourceKeys.HudHighlightBrushKey) as SolidColorBrush;

            _selectedEffect = new OverwriteColorEffect()
            {
                Color = highlight.Color,
            };
            // Frozen so that one effect instance can be assigned to the Effect of every selected
            // visual.
            _selectedEffect.Freeze();
        }

        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        /// <value>
        /// The model.
        /// </value>
        [Dependency]
        public DesignFileMapOverlayViewModel Model
        {
            get { return DataContext as DesignFileMapOverlayViewModel; }
            set
            {
                DataContext = value;
                // Unity injects this property through the Dependency attribute. Every assignment
                // replaces the overlay's entities with the new model's DesignFiles.
                UpdateEntities();
            }
        }

        protected override void OnViewLoaded(object sender, RoutedEventArgs e)
        {
            // This local map is passed only to the view model. The drawing methods use the base
            // class's Map member instead.
            var Map = RegionContext.GetObservableContext(this).Value as Map;

            RegisterEventHandlers();
            Model.ViewLoaded(Map);

            // The base handler runs last, after handlers are registered and the view model has
            // stored the map and taken its references.
            base.OnViewLoaded(sender, e);
        }

        protected override void OnViewUnloaded(object sender, RoutedEventArgs e)
        {
            UnregisterEventHandlers();
            // Releases the two reference counters that ViewLoaded incremented, and detaches the
            // view model from the map's events.
            Model.ViewUnloaded();

            base.OnViewUnloaded(sender, e);
        }

        private void RegisterEventHandlers()
        {
        }

        private void UnregisterEventHandlers()
        {
        }

        private void UpdateEntities()
        {
            SetEntities(Model.DesignFiles);
        }

        /// <summary>
        /// Only these two names trigger a redraw of a file's visual. Any other property, IsSelected
        /// for example, returns false and leaves the drawing as it is.
        /// </summary>
        protected override bool ShouldDrawEntiryWhenPropertyChanged(string propertyName)
        {
            if (propertyName == "ShowOnMap" || propertyName == "Project")
                return true;
            return false;
        }

        protected override bool DrawEntity(DrawingVisual visual, DesignFile designFile)
        {
            // RenderOpen discards the visual's previous content. An early return therefore still
            // closes an empty drawing, which erases a file that has just been hidden.
            using (var dc = visual.RenderOpen())
            {
                var project = designFile.Project;
                if (project == null || designFile.ShowOnMap == false)
                    return false;
                // TryGetLocalization's result is ignored. If it yields null, ConvertToMapSrs keeps
                // the raw coordinates even when UsesLocalization is true.
                var useLocalization = project.UsesLocalization;
                Localization localization = null;
                project.TryGetLocalization(out localization);

                // Layers are painted in index order, so a later layer covers an earlier one.
                // Within a layer, points cover labels, and labels cover polylines.
                for (ushort layer = 0; layer < project.NumberOfLayers; layer++)
                {
                    if (!project.GetLayerVisible(layer))
                        continue;
                    var layerRgb = project.GetLayerColor(layer);

                    DrawPolylines(project, useLocalization, localization, layer, layerRgb, dc);
                    DrawLabels(project, useLocalization, localization, layer, layerRgb, dc);
                    DrawPoints(project, useLocalization, localization, layer, layerRgb, dc);
                }
                return true;
            }
        }

        protected override void SelectEntity(DrawingVisual visual, DesignFile ent)
        {
            MoveToFront(visual);
            // The visual comes to the front whatever the selection state. Only a selected file
            // gets the shared highlight effect, and the effect is cleared otherwise.
            visual.Effect = (ent.IsSelected) ? _selectedEffect : null;
        }

        private void DrawPoints(Project Project, bool useLocalization, Localization localization,
                                ushort layer, uint layerRgb, DrawingContext dc)
        {
            var numberOfPoints = Project.GetNumberOfPoints(layer);
            for (uint pointIndex = 0; pointIndex < numberOfPoints; pointIndex++)
            {
                double latOrY;
                double lonOrX;
                uint colorRgb;
                double code;
                string description, note;
                Project.GetPoint(layer, pointIndex, out latOrY, out lonOrX, out code, out description, out note, out colorRgb);
                // Without localization the first coordinate becomes X and the second becomes Y,
                // both unchanged.
                var location = useLocalization ? ConvertToMapSrs(latOrY, lonOrX, localization) : new Point(latOrY, lonOrX);
                // The test uses map coordinates, before any conversion to a render position.
                if (MapBoundingBox.Contains(location))
                {
                    // A color of uint.MaxValue means the point takes its layer's color.
                    Brush brush = GetBrush(colorRgb == uint.MaxValue ? layerRgb : colorRgb);
                    var position = GetRenderPosition(location);
                    const double diameter = 5;
                    // DrawEllipse takes radii, so each point is a filled circle 10 render units
                    // across with no outline.
                    dc.DrawEllipse(brush, null, position, diameter, diameter);
                }
            }
        }

        private void DrawPolylines(Project Project, bool useLocalization, Localization localization,
                                    ushort layer, uint layerRgb, DrawingContext dc)
        {
            var numberOfPolylines = Project.GetNumberOfPolylines(layer);
            for (ushort polylineIndex = 0; polylineIndex < numberOfPolylines; polylineIndex++)
            {
                ushort numberOfVertices;
                bool closed;
                uint colorRgb;
                Project.GetPolyline(layer, polylineIndex, out numberOfVertices, out closed, out colorRgb);

                // Figures are begun unfilled and drawn with a null brush, so only the stroke
                // shows.
                var geometry = new StreamGeometry() { FillRule = FillRule.EvenOdd };
                // The box collects every vertex, including those the distance filter drops, so
                // culling sees the polyline's full extent.
                var boundingBox = new BoundingBox();

                using (var context = geometry.Open())
                {
                    var lastPosition = new Point();
                    for (ushort vertexIndex = 0; vertexIndex < numberOfVertices; vertexIndex++)
                    {
                        double latOrY;
                        double lonOrX;
                        double heightOrZ;
                        Project.GetPolylineVertex(layer, polylineIndex, vertexIndex, out latOrY, out lonOrX, out heightOrZ);
                        var location = useLocalization ? ConvertToMapSrs(latOrY, lonOrX, localization) : new Point(latOrY, lonOrX);
                        boundingBox.Union(location);
                        var position = GetRenderPosition(location);

                        if (vertexIndex == 0)
                        {
                            // When closed is true, WPF adds a closing segment back to this first
                            // vertex.
                            context.BeginFigure(position, false, closed);
                            lastPosition = position;
                        }
                        else
                        {
                            var diff = position - lastPosition;
                            // Drops vertices within 3 render units of the last point drawn, since
                            // 3² is 9. From (0,0), a vertex at (2,2) gives 8 and is skipped, while
                            // (3,1) gives 10 and becomes the new anchor. The final vertex can be
                            // dropped this way as well.
                            if (diff.LengthSquared > 9)
                            {
                                context.LineTo(position, true, true);
                                lastPosition = position;
                            }
                        }
                    }
                }

                // A polyline is drawn whole, or not at all, depending on whether its box meets the
                // map box.
                if (MapBoundingBox.IntersectsWith(boundingBox))
                {
                    geometry.Freeze();
                    Pen pen = GetPen(colorRgb == uint.MaxValue ? layerRgb : colorRgb);
                    dc.DrawGeometry(null, pen, geometry);
                }
            }
        }

        private void DrawLabels(Project Project, bool useLocalization, Localization localization,
                                ushort layer, uint layerRgb, DrawingContext dc)
        {
            var numberOfLabels = Project.GetNumberOfLabels(layer);
            for (ushort labelIndex = 0; labelIndex < numberOfLabels; labelIndex++)
            {
                string text;
                double latOrY, lonOrX, rotation, height;
                uint colorRgb;
                Project.GetLabel(layer, labelIndex, out text, out latOrY, out lonOrX, out rotation, out height, out colorRgb);
                var location = useLocalization ? ConvertToMapSrs(latOrY, lonOrX, localization) : new Point(latOrY, lonOrX);

                // Converts the label height in ground units into render units. A height of 2 at
                // resolution 0.25 gives 8 and is drawn, while at resolution 0.5 it gives 4 and is
                // skipped.
                var textHeight = height / Map.GetGroundResolution();
                if (textHeight > 5 && MapBoundingBox.Contains(location))
                {
                    var position = GetRenderPosition(location);
                    Brush brush = GetBrush(colorRgb == uint.MaxValue ? layerRgb : colorRgb);
                    // The text is upper-cased with the current culture and set in the embedded
                    // font.
                    var formattedLabel = new FormattedText(text.ToUpper(), System.Threading.Thread.CurrentThread.CurrentCulture, FlowDirection.LeftToRight, _typeface, textHeight, brush);
                    // The label rotation is taken as radians, and the map's yaw is converted from
                    // degrees before it is subtracted. The text is stretched 1.25 times
                    // horizontally around the label's render position.
                    dc.PushTransform(GetTransform(position.X, position.Y, rotation - Map.Yaw / 180 * Math.PI, 1.25, 1));
                    // Drawing at minus one text height puts the bottom of the text box on the
                    // anchor, so the label rises above its point.
                    dc.DrawText(formattedLabel, new Point(0, -height / Map.GetGroundResolution()));
                    // Pops the transform so that the next label's transform is not compounded with
                    // this one.
                    dc.Pop();
                }
            }
        }

        private static Pen GetPen(uint rgb)
        {
            Pen pen;
            // Built once per color value and then reused from the static cache by every instance.
            if (!_pens.TryGetValue(rgb, out pen))
            {
                // The pen shares the cached brush of the same color and is 1 unit thick.
                pen = new Pen(GetBrush(rgb), 1);
                pen.Freeze();
                _pens.Add(rgb, pen);
            }
            return pen;
        }

        private static Brush GetBrush(uint rgb)
        {
            Brush brush;
            if (!_brushes.TryGetValue(rgb, out brush))
            {
                brush = new SolidColorBrush(GetColor(rgb));
                brush.Freeze();
                _brushes.Add(rgb, brush);
            }
            return brush;
        }

        private static Color GetColor(uint rgb)
        {
            // The low byte is red, the next byte is green, and the third is blue; the top byte is
            // ignored. For 0x00FF8000 this gives R=0x00, G=0x80 and B=0xFF.
            var R = (byte)rgb;
            var G = (byte)(rgb >> 8);
            var B = (byte)(rgb >> 16);
            return Color.FromRgb(R, G, B);
        }

        private static Transform GetTransform(double x, double y, double rotation, double scaleX, double scaleY)
        {
            var cos = Math.Cos(rotation);
            var sin = Math.Sin(rotation);
            // Uses WPF row-vector order, so (px,py) maps to (px·cos·sx + py·sin·sy + x, −px·sin·sx
            // + py·cos·sy + y). With a rotation of π/2 and a scale of 1, the X axis (1,0) turns to
            // (0,−1) and points up the screen.
            var transform = new MatrixTransform(cos * scaleX, -sin * scaleX, sin * scaleY, cos * scaleY, x, y);
            transform.Freeze();
            return transform;
        }

        /// <summary>
        /// Here x is the first stored coordinate and y the second. Reverse receives them in the
        /// order y, x with a height of zero, and its outputs are converted from radians to degrees.
        /// When there is no localization, or the WGS84 conversion fails, the input comes back
        /// unchanged as a Point.
        /// </summary>
        private Point ConvertToMapSrs(double x, double y, Localization localization)
        {
            if (localization != null)
            {
                double latWgs84;
                double lonWgs84;
                double heightWgs84;
                localization.Reverse(y, x, 0, out latWgs84, out lonWgs84, out heightWgs84);
                latWgs84 *= (180.0 / Math.PI); // to degrees
                lonWgs84 *= (180.0 / Math.PI); // to degrees
                double xMap;
                double yMap;
                if (_coordinateTransformService.TryConvertFromWgs84(latWgs84, lonWgs84, Map.Srs, out xMap, out yMap))
                {
                    return new Point(xMap, yMap);
                }
            }
            return new Point(x, y);
        }
    }
}
