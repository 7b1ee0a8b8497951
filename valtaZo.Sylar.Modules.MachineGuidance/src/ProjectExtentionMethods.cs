/*
 * Extension that computes the horizontal extent of a Project's content as a BoundingBox. Points,
 * polyline vertices and label anchors are added layer by layer, skipping hidden layers unless
 * includeHiddenLayers is set. Each item is added only when its getter reports success. When
 * includeTins is true, whole TIN extents are added as well. An empty project returns a fresh
 * BoundingBox with nothing added.
 */
using valtaZo.Sylar.Infrastructure;
using PelleTor;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
  public static class ProjectExtentionMethods
  {
    public static BoundingBox CalculateContentBoundingBox(this Project project, bool includeTins = true, bool includeHiddenLayers = false)
    {
      var boundingBox = new BoundingBox();
      for (ushort layerIndex = 0; layerIndex < project.NumberOfLayers; layerIndex++)
      {
        if (includeHiddenLayers || project.GetLayerVisible(layerIndex))
        {
          var numberOfPoints = project.GetNumberOfPoints(layerIndex);
          for (uint pointIndex = 0; pointIndex < numberOfPoints; pointIndex++)
          {
            // Only easting and northing are used; the other out values are discarded.
            if (project.GetPoint(layerIndex, pointIndex, out var easting, out var northing, out var elevation,
                out var pointName, out var pointComment, out var rgbColour))
              boundingBox.Union(easting, northing);
          }

          var numberOfPolylines = project.GetNumberOfPolylines(layerIndex);
          for (ushort polylineIndex = 0; polylineIndex < numberOfPolylines; polylineIndex++)
          {
            project.GetPolyline(layerIndex, polylineIndex, out var numberOfPolylineVertices, out var isClosed, out var rgbColour);

            for (ushort vertexIndex = 0; vertexIndex < numberOfPolylineVertices; vertexIndex++)
            {
              if (project.GetPolylineVertex(layerIndex, polylineIndex, vertexIndex, out var easting, out var northing, out var elevation))
                boundingBox.Union(easting, northing);
            }
          }

          var numberOfLabels = project.GetNumberOfLabels(layerIndex);
          for (ushort labelIndex = 0; labelIndex < numberOfLabels; labelIndex++)
          {
            if (project.GetLabel(layerIndex, labelIndex, out var labelText, out var easting, out var northing, out var rotation, out var height, out var rgbColour))
              boundingBox.Union(easting, northing);
          }
        }
      }

      if (includeTins)
      {
        var numberOfTins = project.NumberOfTins;
        for (ushort tinIndex = 0; tinIndex < numberOfTins; tinIndex++)
        {
          // TINs for which TryGetTin fails are skipped.
          if (project.TryGetTin(tinIndex, out var layerIndex, out var tin, out var rgbColour))
          {
            // A TIN bound to no layer (NoLayer) always counts; otherwise it follows its layer's
            // visibility like the other items.
            if (includeHiddenLayers || (layerIndex == project.NoLayer) || project.GetLayerVisible(layerIndex))
              boundingBox.Union(BoundingBox.FromRect(tin.Extents));
          }
        }
      }

      return boundingBox;
    }
  }
}
